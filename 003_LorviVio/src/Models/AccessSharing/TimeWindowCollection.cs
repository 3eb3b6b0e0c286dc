/*
 * Groups the time windows of one access share, with an IsInverted flag. It mirrors its list into a
 * bindable observable collection, which stays null until TimeWindows is first assigned.
 */
using BoilerplateGenerator;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace LorviVio.Models.AccessSharing
{
    public class TimeWindowCollection : BindableBase
    {
        public int AccessShareId { get; set; }
        public Guid Guid { get; set; }
        public bool IsInverted { get; set; }
        public DateTime LastModifiedDateUtc { get; set; }

        private List<TimeWindowModel> _timeWindows;
        /// <summary>
        /// Each assignment copies the list into a fresh observable collection. A null list makes
        /// the ObservableCollection constructor throw, after the backing field has already been set
        /// to null.
        /// </summary>
        public List<TimeWindowModel> TimeWindows
        {
            get { return _timeWindows; }
            set
            {
                SetProperty(ref _timeWindows, value);
                TimeWindowsObservableCollection = new ObservableCollection<TimeWindowModel>(_timeWindows);
            }
        }

        private ObservableCollection<TimeWindowModel> _timeWindowsObservableCollection;
        public ObservableCollection<TimeWindowModel> TimeWindowsObservableCollection
        {
            get { return _timeWindowsObservableCollection; }
            set { SetProperty(ref _timeWindowsObservableCollection, value); }
        }
    }

}
