using LorviVio.Enums.AccessSharing;

namespace LorviVio.Models.AccessSharing
{
    /// <summary>
    /// specifies what a chip looks like when on RepeatingTime calendar
    /// </summary>
    public class ChipModel
    {
        /// <summary>
        /// display name on the chip
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// each chip is a marker for the start of another day within the week
        /// </summary>
        public DayOfWeekAtEpochEnum DayOfWeekEnum { get; set; }
    }
}
