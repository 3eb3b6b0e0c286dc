/*
 * Yields true for the Status, LatchingAction, GateStatus and DoorStatus GSM types, and false for
 * NotApplicable, Action and any unlisted type.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    internal class IsLatchingActionOrStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null or a non-GSM value gives false here, whereas
            // ActionFrameTypeToIsGsmActionOrStatusConverter defaults such values to true.
            if (value is not GsmActionTypeEnum gsmActionType)
                return false;

            return gsmActionType switch
            {
                GsmActionTypeEnum.NotApplicable => false,
                GsmActionTypeEnum.Action => false,
                GsmActionTypeEnum.Status => true,
                GsmActionTypeEnum.LatchingAction => true,
                GsmActionTypeEnum.GateStatus => true,
                GsmActionTypeEnum.DoorStatus => true,
                _ => false
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
