// Stand-in of Acr.UserDialogs written for this app's headless host.
using System;

namespace Acr.UserDialogs
{
    public static class UserDialogs
    {
        static IUserDialogs instance;

        /// <summary>Set by the platform before the app shows a dialog.</summary>
        public static IUserDialogs Instance
        {
            get => instance ?? throw new InvalidOperationException("UserDialogs.Instance is not set: the platform sets it.");
            set => instance = value;
        }
    }
}
