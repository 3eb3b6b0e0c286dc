/*
 * Maps the frame layout to a frame size: Comfortable gives 130 and any other layout gives 110.
 * ConvertBack maps exactly 130 back to Comfortable and any other number to Compact.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    public class FrameLayoutTypeToFrameSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((ActionStatusFrameLayoutEnum)value == ActionStatusFrameLayoutEnum.Comfortable)
                return 130d;

            return 110d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (((double)value).Equals(130))
                return ActionStatusFrameLayoutEnum.Comfortable;

            return ActionStatusFrameLayoutEnum.Compact;
        }
    }
}
