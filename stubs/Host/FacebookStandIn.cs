// Stand-in of the phone (the console host that runs the app headless): the Facebook sign-in. It asks on the
// screen; yes signs in with a fresh token, no cancels.
using System;
using System.Threading.Tasks;
using Plugin.FacebookClient;

namespace DalriRa.Host
{
    sealed class FacebookStandIn : IFacebookClient
    {
        static readonly string[] Choices = { "Evet", "Hayır" };

        readonly Dialogs dialogs;

        public FacebookStandIn(Dialogs dialogs) => this.dialogs = dialogs;

        public string ActiveToken { get; private set; }

        public bool IsLoggedIn => ActiveToken != null;

        /// <summary>
        /// Unlike the plugin, which asks Facebook for these permissions, this stub ignores
        /// permissions and permissionType: a yes answer gives a fresh random token.
        /// </summary>
        public async Task<FacebookResponse<bool>> LoginAsync(string[] permissions, FacebookPermissionType permissionType = FacebookPermissionType.Read)
        {
            var yes = await dialogs.Show("Facebook", "Facebook ile giriş yapılsın mı? (e/h)", Choices, null, line =>
            {
                var choice = Dialog.Choice(line, Choices);
                if (choice == 0 || (choice < 0 && Dialog.IsYes(line)))
                    return (true, true);
                if (choice == 1 || (choice < 0 && (Dialog.IsNo(line) || Dialog.IsCancel(line))))
                    return (true, false);
                return (false, false);
            });
            if (!yes)
                return new FacebookResponse<bool>(FacebookActionStatus.Canceled, false, "Giriş iptal edildi.");
            ActiveToken = "fb-" + Guid.NewGuid().ToString("N");
            return new FacebookResponse<bool>(FacebookActionStatus.Completed, true);
        }

        public void Logout() => ActiveToken = null;
    }
}
