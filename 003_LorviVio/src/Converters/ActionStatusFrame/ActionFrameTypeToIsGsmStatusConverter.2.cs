/*
 * Yields whether a GSM action type counts as a status. Status, GateStatus and DoorStatus give
 * true, while Action and LatchingAction give false.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class ActionFrameTypeToIsGsmStatusConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-GSM value, including null, gives true.
            if (value is not GsmActionTypeEnum gsmActionType)
                return true;

            if (value is GsmActionTypeEnum nameValue)
            {
                // NotApplicable is answered false here, before the switch is reached. The switch's
                // default arm would return true for it.
                if (nameValue == GsmActionTypeEnum.NotApplicable)
                        return false;
            }

            return gsmActionType switch
            {
                GsmActionTypeEnum.Status => true,
                GsmActionTypeEnum.GateStatus => true,
                GsmActionTypeEnum.DoorStatus => true,
                GsmActionTypeEnum.Action => false,
                GsmActionTypeEnum.LatchingAction => false,
                _ => true
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
