/*
 * Gives the margin under an IO state description. Status, LatchingAction, GateStatus and
 * DoorStatus get 15 units of space below. Action, NotApplicable and unknown values get none.
 */
using LorviVio.Enums;
using System.Globalization;

namespace LorviVio.Converters.ActionStatusFrame
{
    internal class IoStateDescriptionVisibleToMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both thicknesses are created fresh on each call, and the 15 applies only to the
            // bottom edge.
            Thickness noSpace = new(0);
            Thickness moreSpacing = new(0, 0, 0, 15);

            // Null and non-GSM values get no margin.
            if (value is not GsmActionTypeEnum gsmActionType)
                return noSpace;

            return gsmActionType switch
            {
                GsmActionTypeEnum.NotApplicable => noSpace,
                GsmActionTypeEnum.Action => noSpace,
                GsmActionTypeEnum.Status => moreSpacing,
                GsmActionTypeEnum.LatchingAction => moreSpacing,
                GsmActionTypeEnum.GateStatus => moreSpacing,
                GsmActionTypeEnum.DoorStatus => moreSpacing,
                _ => noSpace,
            };
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
