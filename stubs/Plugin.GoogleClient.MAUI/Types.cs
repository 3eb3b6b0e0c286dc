// Stands in for the types of Plugin.GoogleClient.MAUI (package Plugin.GoogleClient.MAUI) that a sign-in answers
// with; the app imports the Shared and CommonTypes namespaces as well.
using Plugin.GoogleClient.CommonTypes;

namespace Plugin.GoogleClient.CommonTypes
{
    public class GoogleUser
    {
        public string Name { get; set; }
        public string Email { get; set; }
    }

    public class GoogleResponse<T>
    {
        public GoogleResponse(T data, Plugin.GoogleClient.MAUI.GoogleActionStatus status, string message = null)
        {
            Data = data;
            Status = status;
            Message = message;
        }

        public T Data { get; }
        public Plugin.GoogleClient.MAUI.GoogleActionStatus Status { get; }
        public string Message { get; }
    }
}

namespace Plugin.GoogleClient.Shared
{
    public interface IGoogleClientManager
    {
        Task<GoogleResponse<GoogleUser>> LoginAsync();
    }
}

namespace Plugin.GoogleClient.MAUI
{
    public enum GoogleActionStatus
    {
        Canceled,
        Unauthorized,
        Completed,
        Error
    }
}
