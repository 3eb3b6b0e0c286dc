/*
 * Editing flag plus the time window collection to show or edit.
 */
using LorviVio.Models.AccessSharing;

namespace LorviVio.Models.Navigation;

internal class TimeWindowNavigationModel
{
    public bool IsEditing { get; set; }
    public TimeWindowCollection TimeWindowCollection { get; set; }
}
