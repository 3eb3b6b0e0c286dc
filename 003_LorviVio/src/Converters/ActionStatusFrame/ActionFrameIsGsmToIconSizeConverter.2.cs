/*
 * Chooses the icon size for an action status frame from its GSM action type, with the frame layout
 * passed as the converter parameter.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    internal class ActionFrameIsGsmToIconSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A non-GSM value, a missing layout parameter or the Compact layout all fall back to
            // 50.
            if (value is not GsmActionTypeEnum gsmActionType)
                return 50;

            if (parameter is not ActionStatusFrameLayoutEnum layoutEnum)
                return 50;

            if (layoutEnum == ActionStatusFrameLayoutEnum.Compact)
                return 50;

            // In any other layout, gate and door status get 75 and every other type gets 65.
            return gsmActionType == GsmActionTypeEnum.GateStatus ||
                   gsmActionType == GsmActionTypeEnum.DoorStatus
                ? 75
                : 65;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
