/*
 * One pair of UTC start and end times belonging to a shared access. Only the two times raise
 * change notifications; Id and SharedAccessId are plain properties.
 */
using BoilerplateGenerator;
using LorviVio.Resources.LanguageResources;
using Prism.Mvvm;
namespace LorviVio.Models.AccessSharing
{
    public class TimeWindowModel : BindableBase
    {
        public int Id { get; set; }
        private DateTime _startTimeUtc;
        public DateTime StartTimeUtc
        {
            get { return _startTimeUtc; }
            set { SetProperty(ref _startTimeUtc, value); }
        }
        private DateTime _endTimeUtc;
        public DateTime EndTimeUtc
        {
            get { return _endTimeUtc; }
            set { SetProperty(ref _endTimeUtc, value); }
        }
        public int SharedAccessId { get; set; }
    }
}
