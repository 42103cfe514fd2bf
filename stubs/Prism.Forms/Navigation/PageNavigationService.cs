// Stand-in of Prism.Forms, written for this app's headless host: the INavigationService bound to one page (or, for
// the application, to whatever is on screen). It drives Xamarin.Forms' own navigation (Application.MainPage,
// NavigationPage push/pop, the modal stack, TabbedPage.CurrentPage) and calls the Prism callbacks around it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Prism.Ioc;
using Prism.Mvvm;
using Xamarin.Forms;

namespace Prism.Navigation
{
    internal sealed class PageNavigationService : INavigationService
    {
        // Pops made here; the Popped / ModalPopped hooks for system back presses skip them.
        static int _ownPops;
        static readonly ConditionalWeakTable<NavigationPage, object> Hooked = new ConditionalWeakTable<NavigationPage, object>();

        readonly PrismContainer _container;
        readonly Element _anchor;

        internal PageNavigationService(PrismContainer container, Element anchor)
        {
            _container = container;
            _anchor = anchor;
        }

        public Task<INavigationResult> NavigateAsync(string name, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
            => Run(() => Navigate(name, parameters, useModalNavigation, animated));

        public Task<INavigationResult> NavigateAsync(Uri uri, INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
            => NavigateAsync(uri?.OriginalString, parameters, useModalNavigation, animated);

        public Task<INavigationResult> NavigateAsync(string name, params (string Key, object Value)[] parameters)
            => NavigateAsync(name, ToParameters(parameters));

        // A modal close of a pushed page closes it all the same, so useModalNavigation changes nothing here.
        public Task<INavigationResult> GoBackAsync(INavigationParameters parameters = null, bool? useModalNavigation = null, bool animated = true)
            => Run(() => GoBack(parameters, animated));

        public Task<INavigationResult> GoBackAsync(params (string Key, object Value)[] parameters)
            => GoBackAsync(ToParameters(parameters));

        public Task<INavigationResult> GoBackToRootAsync(INavigationParameters parameters = null)
            => Run(() => GoBackToRoot(parameters));

        public Task<INavigationResult> SelectTabAsync(string name)
            => Run(() => Task.FromResult(SelectTab(name)));

        #region What is on screen

        static Application App => Application.Current;

        static INavigation AppNavigation => App?.MainPage?.Navigation;

        static IReadOnlyList<Page> Modals => AppNavigation?.ModalStack ?? (IReadOnlyList<Page>)Array.Empty<Page>();

        static Page Top => Modals.LastOrDefault() ?? App?.MainPage;

        // The page this service navigates from: the page holding its anchor, else the page on screen.
        Page Current
        {
            get
            {
                for (var element = _anchor; element != null; element = element.Parent)
                {
                    if (element is Page page)
                        return page;
                }
                return Leaf(Top);
            }
        }

        static Page Leaf(Page page)
        {
            while (page is IPageContainer<Page> container && container.CurrentPage != null)
                page = container.CurrentPage;
            return page;
        }

        // The page as it sits in a NavigationPage or in the modal stack: a tab stands for its TabbedPage.
        static Page Placed(Page page)
        {
            while (page.Parent is Page parent && !(parent is NavigationPage))
                page = parent;
            return page;
        }

        static bool IsPushed(NavigationPage navigationPage, Page page)
            => navigationPage != null && page != navigationPage.RootPage && navigationPage.Navigation.NavigationStack.Contains(page);

        // The page and, down through NavigationPage and TabbedPage, the child it shows.
        static IEnumerable<Page> Shown(Page page)
        {
            for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                yield return page;
        }

        // A new NavigationPage's stack pages are new pages of their own, so only a TabbedPage is gone down here.
        static IEnumerable<Page> ShownNew(Page page) => page is NavigationPage ? new[] { page } : Shown(page);

        static List<object> Targets(IEnumerable<Page> pages)
        {
            var targets = new List<object>();
            foreach (var page in pages)
            {
                foreach (var target in new object[] { page, page.BindingContext })
                {
                    if (target != null && !targets.Any(t => ReferenceEquals(t, target)))
                        targets.Add(target);
                }
            }
            return targets;
        }

        internal static List<object> ShownTargets() => Targets(Shown(Top));

        #endregion

        #region Callbacks

        static void NavigatedFrom(IEnumerable<object> targets, INavigationParameters parameters)
        {
            foreach (var target in targets)
                (target as INavigatedAware)?.OnNavigatedFrom(parameters);
        }

        static void NavigatedTo(IEnumerable<object> targets, INavigationParameters parameters)
        {
            foreach (var target in targets)
                (target as INavigatedAware)?.OnNavigatedTo(parameters);
        }

        static async Task Initialize(IEnumerable<object> targets, INavigationParameters parameters)
        {
            foreach (var target in targets)
            {
                (target as IInitialize)?.Initialize(parameters);
                if (target is IInitializeAsync initializeAsync)
                    await initializeAsync.InitializeAsync(parameters);
            }
        }

        static void Destroy(Page page) => Destroy(page, new HashSet<object>());

        static void Destroy(Page page, HashSet<object> done)
        {
            foreach (var child in page.LogicalChildren.OfType<Page>().Reverse().ToList())
                Destroy(child, done);
            foreach (var target in new object[] { page, page.BindingContext })
            {
                if (target is IDestructible destructible && done.Add(target))
                    destructible.Destroy();
            }
        }

        static void UpdateActive(TabbedPage tabbed)
        {
            foreach (var tab in tabbed.Children.Where(t => t != tabbed.CurrentPage))
                SetActive(tabbed, tab, false);
            if (tabbed.CurrentPage != null)
                SetActive(tabbed, tabbed.CurrentPage, true);
        }

        static void SetActive(TabbedPage tabbed, Page tab, bool active)
        {
            if (tab is IActiveAware view)
                view.IsActive = active;
            if (tab.BindingContext is IActiveAware viewModel && !ReferenceEquals(viewModel, tab) && !ReferenceEquals(viewModel, tabbed.BindingContext))
                viewModel.IsActive = active;
        }

        // A back press handled by Forms itself (NavigationPage.SendBackButtonPressed, a modal popped by the
        // platform) gets the same callbacks as GoBackAsync.
        internal static void Hook(NavigationPage navigationPage)
        {
            if (Hooked.TryGetValue(navigationPage, out _))
                return;
            Hooked.Add(navigationPage, new object());
            navigationPage.Popped += (sender, e) => OnSystemPop(e.Page, navigationPage.CurrentPage);
        }

        internal static void OnSystemPop(Page removed, Page nowShown)
        {
            if (_ownPops > 0)
                return;
            var parameters = new NavigationParameters(null, NavigationMode.Back);
            NavigatedFrom(Targets(Shown(removed)), parameters);
            NavigatedTo(Targets(Shown(nowShown ?? Top)), parameters);
            Destroy(removed);
        }

        static async Task Own(Func<Task> pop)
        {
            _ownPops++;
            try
            {
                await pop();
            }
            finally
            {
                _ownPops--;
            }
        }

        #endregion

        #region Navigation

        /// <summary>
        /// No operation here asks the current page or its view model whether it may leave.
        /// Prism.Forms checks IConfirmNavigation and IConfirmNavigationAsync before it navigates or
        /// goes back.
        /// </summary>
        static Task<INavigationResult> Run(Func<Task<bool>> operation)
        {
            if (!InvokeRequired())
                return Guard(operation);
            var done = new TaskCompletionSource<INavigationResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            Device.BeginInvokeOnMainThread(async () => done.SetResult(await Guard(operation)));
            return done.Task;
        }

        static bool InvokeRequired()
        {
            try
            {
                return Device.IsInvokeRequired;
            }
            catch (InvalidOperationException)
            {
                return false;
            }
        }

        static async Task<INavigationResult> Guard(Func<Task<bool>> operation)
        {
            try
            {
                return new NavigationResult(await operation());
            }
            catch (Exception e)
            {
                Console.Error.WriteLine($"Navigation failed: {e}");
                return new NavigationResult(false, e);
            }
        }

        static NavigationParameters ToParameters((string Key, object Value)[] parameters)
        {
            var result = new NavigationParameters();
            foreach (var (key, value) in parameters ?? Array.Empty<(string, object)>())
                result.Add(key, value);
            return result;
        }

        static NavigationParameters Back(INavigationParameters given)
        {
            var parameters = given as NavigationParameters ?? new NavigationParameters(given, NavigationMode.Back);
            parameters.Mode = NavigationMode.Back;
            return parameters;
        }

        Page CreatePage(string name, string selectedTab)
        {
            var type = _container.ViewTypeFor(name) ?? throw new InvalidOperationException($"No page is registered for navigation as \"{name}\".");
            var page = (Page)_container.Resolve(type);
            ViewModelLocator.AutowireIfUnset(page, null);
            if (page is TabbedPage tabbed)
            {
                foreach (var tab in tabbed.Children)
                    ViewModelLocator.AutowireIfUnset(tab, tabbed.BindingContext);
                if (selectedTab != null)
                    Select(tabbed, selectedTab);
                tabbed.CurrentPageChanged += (sender, e) => UpdateActive(tabbed);
                UpdateActive(tabbed);
            }
            if (page is NavigationPage navigationPage)
                Hook(navigationPage);
            return page;
        }

        bool Select(TabbedPage tabbed, string name)
        {
            var type = _container.ViewTypeFor(name);
            bool Matches(Page page) => page != null && (page.GetType() == type || page.GetType().Name == name);
            var tab = tabbed.Children.FirstOrDefault(t => Matches(t) || (t is NavigationPage n && Matches(n.RootPage)));
            if (tab == null)
                return false;
            tabbed.CurrentPage = tab;
            return true;
        }

        // Pushes on the NavigationPage holding `from` (or its TabbedPage), else modally.
        static async Task Place(Page from, Page page, bool? useModalNavigation, bool animated)
        {
            // This stub has no MasterDetailPage case, so a page placed from one goes onto the
            // NavigationPage above it or else is pushed modally. Prism.Forms would set the
            // MasterDetailPage's Detail instead.
            var navigationPage = from == null ? null : Placed(from).Parent as NavigationPage;
            if (useModalNavigation != true && navigationPage != null && !(page is NavigationPage))
            {
                Hook(navigationPage);
                await navigationPage.PushAsync(page, animated);
            }
            else
            {
                await AppNavigation.PushModalAsync(page, animated);
            }
        }

        async Task<bool> Navigate(string uri, INavigationParameters given, bool? useModalNavigation, bool animated)
        {
            if (string.IsNullOrWhiteSpace(uri))
                throw new ArgumentException("No page name given.", nameof(uri));
            var path = uri.Trim();
            var absolute = path.StartsWith("/", StringComparison.Ordinal);
            var scheme = path.IndexOf("://", StringComparison.Ordinal);
            if (scheme >= 0)
            {
                path = path.Substring(scheme + 3);
                absolute = true;
            }
            var segments = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).ToList();
            var up = segments.TakeWhile(s => s == "..").Count();
            segments.RemoveRange(0, up);
            if (segments.Count == 0)
                throw new ArgumentException($"No page name in \"{uri}\".", nameof(uri));

            var from = absolute ? null : Current;
            absolute |= from == null;

            // Every page of the path is built and initialized before anything is shown.
            var created = new List<(Page Page, NavigationParameters Parameters)>();
            foreach (var segment in segments)
            {
                var query = segment.IndexOf('?');
                var parameters = new NavigationParameters(null, NavigationMode.New);
                if (query >= 0)
                    parameters.AddQuery(segment.Substring(query + 1));
                foreach (var entry in given ?? Enumerable.Empty<KeyValuePair<string, object>>())
                    parameters.Add(entry.Key, entry.Value);
                var name = query < 0 ? segment : segment.Substring(0, query);
                // Of Prism.Forms' known navigation parameters, only selectedTab is read here. A
                // createTab or useModalNavigation entry in the query is kept as an ordinary
                // parameter, whereas Prism.Forms acts on it.
                created.Add((CreatePage(name, parameters.GetValue<string>("selectedTab")), parameters));
            }
            foreach (var (page, parameters) in created)
                await Initialize(Targets(ShownNew(page)), parameters);

            // A NavigationPage takes the pages after it in the path as its stack.
            var placed = new List<Page>();
            for (var i = 0; i < created.Count; i++)
            {
                placed.Add(created[i].Page);
                if (created[i].Page is NavigationPage navigationPage)
                {
                    while (i + 1 < created.Count && !(created[i + 1].Page is NavigationPage))
                        await navigationPage.PushAsync(created[++i].Page, false);
                }
            }

            if (Top != null)
                NavigatedFrom(Targets(Shown(Top)), new NavigationParameters(given, NavigationMode.New));

            var removed = new List<Page>();
            if (absolute)
            {
                removed.AddRange(Modals.Reverse());
                await Own(async () =>
                {
                    while (Modals.Count > 0)
                        await AppNavigation.PopModalAsync(false);
                });
                if (App.MainPage != null)
                    removed.Add(App.MainPage);
                App.MainPage = placed[0];
            }
            else
            {
                var leaving = Placed(from);
                var navigationPage = leaving.Parent as NavigationPage;
                if (up > 0 && !IsPushed(navigationPage, leaving))
                {
                    // "../" from a page that is not pushed: close the modal it is in, then go on from below.
                    var modal = (Page)navigationPage ?? leaving;
                    if (Modals.LastOrDefault() == modal)
                    {
                        await Own(() => AppNavigation.PopModalAsync(false));
                        removed.Add(modal);
                        from = Leaf(Top);
                    }
                    up = 0;
                }
                await Place(from, placed[0], useModalNavigation, animated);
                if (up > 0)
                {
                    var stack = navigationPage.Navigation.NavigationStack.ToList();
                    for (var i = stack.IndexOf(leaving); i > 0 && up > 0; i--, up--)
                    {
                        navigationPage.Navigation.RemovePage(stack[i]);
                        removed.Add(stack[i]);
                    }
                }
            }
            for (var i = 1; i < placed.Count; i++)
                await Place(Leaf(placed[i - 1]), placed[i], useModalNavigation, animated);

            foreach (var (page, parameters) in created)
                NavigatedTo(Targets(ShownNew(page)), parameters);
            foreach (var page in removed)
                Destroy(page);
            return true;
        }

        async Task<bool> GoBack(INavigationParameters given, bool animated)
        {
            var parameters = Back(given);
            var current = Current;
            if (current == null)
                return false;
            var page = Placed(current);
            var navigationPage = page.Parent as NavigationPage;
            if (IsPushed(navigationPage, page))
            {
                if (navigationPage.CurrentPage != page)
                {
                    navigationPage.Navigation.RemovePage(page);
                    Destroy(page);
                    return true;
                }
                NavigatedFrom(Targets(Shown(page)), parameters);
                await Own(() => navigationPage.PopAsync(animated));
                NavigatedTo(Targets(Shown(navigationPage.CurrentPage)), parameters);
                Destroy(page);
                return true;
            }

            // The root of a modally pushed page (or NavigationPage) closes the modal.
            var modal = (Page)navigationPage ?? page;
            if (Modals.LastOrDefault() != modal)
                return false;
            NavigatedFrom(Targets(Shown(modal)), parameters);
            await Own(() => AppNavigation.PopModalAsync(animated));
            NavigatedTo(Targets(Shown(Top)), parameters);
            Destroy(modal);
            return true;
        }

        async Task<bool> GoBackToRoot(INavigationParameters given)
        {
            var parameters = Back(given);
            var current = Current;
            var navigationPage = current == null ? null : Placed(current).Parent as NavigationPage;
            if (navigationPage == null || navigationPage.Navigation.NavigationStack.Count < 2)
                return false;
            var removed = navigationPage.Navigation.NavigationStack.Skip(1).Reverse().ToList();
            NavigatedFrom(Targets(Shown(navigationPage.CurrentPage)), parameters);
            await Own(() => navigationPage.PopToRootAsync());
            NavigatedTo(Targets(Shown(navigationPage.RootPage)), parameters);
            foreach (var page in removed)
                Destroy(page);
            return true;
        }

        bool SelectTab(string name)
        {
            TabbedPage tabbed = null;
            for (Element element = Current; element != null && tabbed == null; element = element.Parent)
                tabbed = element as TabbedPage;
            tabbed = tabbed ?? Shown(Top).OfType<TabbedPage>().FirstOrDefault();
            return tabbed != null && Select(tabbed, name);
        }

        #endregion
    }
}
