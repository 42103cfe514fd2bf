// Stand-in of Plugin.FacebookClient written for this app's headless host.
// The platform (the console host) implements it and sets CrossFacebookClient.Current.
using System.Threading.Tasks;

namespace Plugin.FacebookClient
{
    public interface IFacebookClient
    {
        /// <summary>Data is true when the user signed in; ActiveToken then holds the token.</summary>
        Task<FacebookResponse<bool>> LoginAsync(string[] permissions, FacebookPermissionType permissionType = FacebookPermissionType.Read);

        string ActiveToken { get; }

        void Logout();
    }
}
