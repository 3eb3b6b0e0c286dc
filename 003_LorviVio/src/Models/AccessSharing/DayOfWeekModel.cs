using LorviVio.Enums.AccessSharing;
using Prism.Mvvm;

namespace LorviVio.Models.AccessSharing
{
    /// <summary>
    /// Represents the context of a day of the week with a default identifier (e.g. Monday, Tuesday, etc.),
    /// a translated description, and its selection states
    /// </summary>
    public class DayOfWeekModel : BindableBase
    {
        /// <summary>
        /// Gets or sets an identifier for the day of the week (e.g. Monday, Tuesday, etc.)
        /// </summary>
        public RepeatingDaysEnum Identifier { get; set; }

        /// <summary>
        /// Gets or sets the day of the week translated in the app's current language.
        /// </summary>
        public string TranslatedDescription { get; set; }

        /// <summary>
        /// Indicates whether the value is active or not.
        /// </summary>
        private bool _isSelected;
        /// <summary>
        /// Notifies on change so bound day selectors refresh when the selection is set from code.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set => SetProperty(ref _isSelected, value);
        }
    }
}
