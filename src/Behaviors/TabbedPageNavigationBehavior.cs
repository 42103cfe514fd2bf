using Prism.Navigation;
using Xamarin.Forms;

namespace DalriRa.Behaviors
{
    /// <summary>
    /// A tab switch calls OnNavigatedFrom on the tab left and OnNavigatedTo on the tab shown, on
    /// the pages and their view models, so each tab loads when it is shown.
    /// </summary>
    public class TabbedPageNavigationBehavior : Behavior<TabbedPage>
    {
        private TabbedPage _tabbedPage;
        private Page _currentPage;

        protected override void OnAttachedTo(TabbedPage bindable)
        {
            base.OnAttachedTo(bindable);
            _tabbedPage = bindable;
            bindable.CurrentPageChanged += OnCurrentPageChanged;
        }

        protected override void OnDetachingFrom(TabbedPage bindable)
        {
            bindable.CurrentPageChanged -= OnCurrentPageChanged;
            base.OnDetachingFrom(bindable);
        }

        private void OnCurrentPageChanged(object sender, System.EventArgs e)
        {
            // A tab chosen while the page is being built (selectedTab) is no switch: navigation itself
            // calls the tab shown.
            var newPage = _tabbedPage.CurrentPage;
            if (_currentPage != null && newPage != _currentPage && _tabbedPage.Parent != null)
            {
                var parameters = new NavigationParameters();
                Call<INavigatedAware>(_currentPage, aware => aware.OnNavigatedFrom(parameters));
                Call<INavigatedAware>(newPage, aware => aware.OnNavigatedTo(parameters));
            }

            _currentPage = newPage;
        }

        private static void Call<T>(Page page, System.Action<T> action)
        {
            if (page is T pageAware)
            {
                action(pageAware);
            }

            if (page?.BindingContext is T viewModelAware)
            {
                action(viewModelAware);
            }
        }
    }
}
