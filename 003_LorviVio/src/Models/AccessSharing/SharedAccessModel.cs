/*
 * Holds one shared access as carried in the access sharing requests and responses, and as bound to
 * the UI. Plain properties hold the stored data, while a few setters derive bindable values from
 * it. Assigning TimeWindowCollections rebuilds TimeWindowObservableCollections, and assigning
 * CurrentTriggerCount recomputes RemainingTriggerCount, so each derived value is only as current
 * as the last assignment of its source. Only the properties with backing fields raise change
 * notifications through SetProperty.
 */
using BoilerplateGenerator;
using LorviVio.Enums.AccessSharing;
using Prism.Mvvm;
using System.Collections.ObjectModel;

namespace LorviVio.Models.AccessSharing
{
    public class SharedAccessModel : BindableBase
    {
        public int Version { get; set; }
        public DateTime? CreatedDateUtc { get; set; }
        public DateTime? LastModifiedDateUtc { get; set; }
        public bool? AccessRevoked { get; set; }
        public DateTime? AccessRevokedDateUtc { get; set; }
        public ShareDeviceTypeEnum ShareDeviceType { get; set; }
        public Guid Guid { get; set; }
        public AccessTypeEnum Type { get; set; }
        public string DeviceName { get; set; }
        public DateTime? StartTimeUtc { get; set; }
        public DateTime? EndTimeUtc { get; set; }
        public int? MaximumTriggerCount { get; set; }
        public int? UltraDeviceId { get; set; }
        public string SmartSerialNumber { get; set; }
        public string SerializedSharedAccessPayload { get; set; }
        public List<SharedAccessUserModel> Users { get; set; }
        public SharedAccessOwnerModel Owner { get; set; }

        private List<TimeWindowCollection> _timeWindowCollections;
        /// <summary>
        /// Each assignment copies the list into a new observable collection. Items added to the
        /// list later do not reach the bound collection, so assign a new list to refresh the
        /// binding.
        /// </summary>
        public List<TimeWindowCollection> TimeWindowCollections
        {
            get { return _timeWindowCollections; }
            set
            {
                SetProperty(ref _timeWindowCollections, value);
                // The ObservableCollection constructor throws on a null list, so a null value
                // is bound as an empty collection.
                TimeWindowObservableCollections = new ObservableCollection<TimeWindowCollection>(_timeWindowCollections ?? new List<TimeWindowCollection>());
            }
        }

        public bool? AccessRevokedByAdministrator { get; set; }
        public DateTime? AccessRevokedByAdministratorDateUtc { get; set; }
        /// <summary>
        /// If both AccessRevoked and AccessRevokedByAdministrator are true, the AccessRevoked text
        /// is shown. If both are null or false, the result is an empty string. Because this value
        /// is computed, it raises no change notification.
        /// </summary>
        public string? AccessRevokedText
        {
            get
            {
                if (AccessRevoked == true)
                {
                    return LorviVio.Resources.LanguageResources.LanguageResource.AccessRevoked;
                }

                if (AccessRevokedByAdministrator == true)
                {
                    return LorviVio.Resources.LanguageResources.LanguageResource.AccessRevokedByAdministrator;
                }

                return "";
            }
        }

        private int? _currentTriggerCount;
        /// <summary>
        /// RemainingTriggerCount is derived only here, so set MaximumTriggerCount before this
        /// property. Example: a maximum of 5 and a current count of 3 gives 2, while a current
        /// count of 7 gives -2, which is clamped to 0. A null on either side gives null, and the
        /// clamp leaves null unchanged.
        /// </summary>
        public int? CurrentTriggerCount
        {
            get { return _currentTriggerCount; }
            set
            {
                SetProperty(ref _currentTriggerCount, value);

                RemainingTriggerCount = MaximumTriggerCount - _currentTriggerCount;
                if (RemainingTriggerCount < 0)
                {
                    RemainingTriggerCount = 0;
                }
            }
        }

        [PrismProperty]
        private bool _acceptedByMe;
        public bool AcceptedByMe
        {
            get { return _acceptedByMe; }
            set { SetProperty(ref _acceptedByMe, value); }
        }

        /// <summary>
        /// Starts as an empty collection, so bindings see no windows rather than null before
        /// TimeWindowCollections is first assigned.
        /// </summary>
        [PrismProperty]
        private ObservableCollection<TimeWindowCollection>? _timeWindowObservableCollections = new ObservableCollection<TimeWindowCollection>();

        [PrismProperty]
        private int? _remainingTriggerCount;
        public int? RemainingTriggerCount
        {
            get { return _remainingTriggerCount; }
            set { SetProperty(ref _remainingTriggerCount, value); }
        }

        [PrismProperty]
        private bool _showEditOptions;
        public ObservableCollection<TimeWindowCollection>? TimeWindowObservableCollections
        {
            get { return _timeWindowObservableCollections; }
            set { SetProperty(ref _timeWindowObservableCollections, value); }
        }

        public bool ShowEditOptions
        {
            get { return _showEditOptions; }
            set { SetProperty(ref _showEditOptions, value); }
        }
    }
}
