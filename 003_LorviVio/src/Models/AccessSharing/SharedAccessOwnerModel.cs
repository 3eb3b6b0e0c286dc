/*
 * Owner of a shared access, with a display name, notification setting and the linked user.
 */
namespace LorviVio.Models.AccessSharing
{
    public class SharedAccessOwnerModel
    {
        public string? Name { get; set; }
        public bool NotificationsEnabled { get; set; }
        public int UserId { get; set; }
        public UserModel User { get; set; }
    }
}
