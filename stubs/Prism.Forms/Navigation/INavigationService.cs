// Stand-in of Prism.Forms, written for this app's headless host: Prism.Navigation.INavigationService and its result.
using System;
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationResult
    {
        bool Success { get; }

        Exception Exception { get; }
    }

    /// <summary>
    /// Success and Exception are set only through this constructor here, while Prism.Forms'
    /// NavigationResult has settable properties and a parameterless constructor.
    /// </summary>
    public class NavigationResult : INavigationResult
    {
        public NavigationResult(bool success, Exception exception = null)
        {
            Success = success;
            Exception = exception;
        }

        public bool Success { get; }

        public Exception Exception { get; }
    }

    public interface INavigationService
    {
        Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task<INavigationResult> NavigateAsync(string name, params (string Key, object Value)[] parameters);

        Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true);

        Task<INavigationResult> GoBackAsync(params (string Key, object Value)[] parameters);

        Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null);

        Task<INavigationResult> SelectTabAsync(string name);
    }
}
