/*
 * Yields true for the NotApplicable, Action, Status and LatchingAction GSM types, and false for
 * any other type such as GateStatus or DoorStatus.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    internal class ActionFrameTypeToIsGsmActionOrStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A value that is not a GSM type, including null, gives true.
            if (value is not GsmActionTypeEnum gsmActionType)
                return true;

            return gsmActionType switch
            {
                GsmActionTypeEnum.NotApplicable => true,
                GsmActionTypeEnum.Action => true,
                GsmActionTypeEnum.Status => true,
                GsmActionTypeEnum.LatchingAction => true,
                _ => false
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
