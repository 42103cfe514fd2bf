using System.Globalization;
using System.Resources;

namespace DalriRa
{
    /// <summary>
    /// Strongly typed access to the texts in AppResources.resx.
    /// </summary>
    public class AppResources
    {
        private static ResourceManager resourceManager;

        public static ResourceManager ResourceManager
            => resourceManager ??= new ResourceManager("DalriRa.AppResources", typeof(AppResources).Assembly);

        public static CultureInfo Culture { get; set; }

        public static string AlertTitleGeneralWarning => ResourceManager.GetString(nameof(AlertTitleGeneralWarning), Culture);

        public static string AlertOK => ResourceManager.GetString(nameof(AlertOK), Culture);

        public static string WaitMessage => ResourceManager.GetString(nameof(WaitMessage), Culture);
    }
}
