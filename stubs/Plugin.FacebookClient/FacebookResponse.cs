// Stand-in of Plugin.FacebookClient written for this app's headless host.
namespace Plugin.FacebookClient
{
    public enum FacebookActionStatus
    {
        Completed,
        Canceled,
        Unauthorized,
        Error
    }

    public enum FacebookPermissionType
    {
        Read,
        Publish
    }

    public class FacebookResponse<T>
    {
        public FacebookResponse(FacebookActionStatus status, T data, string message = null)
        {
            Status = status;
            Data = data;
            Message = message;
        }

        public FacebookActionStatus Status { get; }

        public T Data { get; }

        public string Message { get; }
    }
}
