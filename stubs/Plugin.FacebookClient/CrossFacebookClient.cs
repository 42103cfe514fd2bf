// Stand-in of Plugin.FacebookClient written for this app's headless host.
using System;

namespace Plugin.FacebookClient
{
    public static class CrossFacebookClient
    {
        static IFacebookClient current;

        /// <summary>Set by the platform at start.</summary>
        public static IFacebookClient Current
        {
            get => current ?? throw new InvalidOperationException("CrossFacebookClient.Current is not set: the platform sets it.");
            set => current = value;
        }
    }
}
