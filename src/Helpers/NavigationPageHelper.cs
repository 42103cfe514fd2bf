using Xamarin.Forms;

namespace DalriRa.Helpers
{
    public static class NavigationPageHelper
    {
        /// <summary>
        /// Wraps a page in a NavigationPage, as a page pushed modally needs for its title bar.
        /// </summary>
        public static NavigationPage Create(Page page) => new NavigationPage(page);
    }
}
