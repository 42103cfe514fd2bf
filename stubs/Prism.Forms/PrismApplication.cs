// Stand-in of Prism.Forms, written for this app's headless host: the application base that builds the container,
// lets the app register its types and starts it.
using System.Linq;
using Prism.AppModel;
using Prism.Events;
using Prism.Ioc;
using Prism.Navigation;
using Prism.Services;
using Xamarin.Forms;

namespace Prism
{
    public abstract class PrismApplicationBase : Application
    {
        // Runs RegisterTypes and then OnInitialized before the derived constructor's body.
        protected PrismApplicationBase()
        {
            var container = new PrismContainer();
            PrismContainer.Current = container;
            Container = container;
            container.RegisterInstance<IContainerProvider>(container);
            container.RegisterInstance<IContainerRegistry>(container);
            container.RegisterSingleton<IEventAggregator, EventAggregator>();
            container.RegisterSingleton<IDeviceService, DeviceService>();
            container.RegisterFactory(typeof(INavigationService), () => new PageNavigationService(container, null));
            NavigationService = new PageNavigationService(container, null);

            ModalPopped += (sender, e) => PageNavigationService.OnSystemPop(e.Modal, null);
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(MainPage) && MainPage is NavigationPage navigationPage)
                    PageNavigationService.Hook(navigationPage);
            };

            RegisterTypes(container);
            OnInitialized();
        }

        public IContainerProvider Container { get; }

        // Navigates from whatever page is on screen; with no MainPage yet, any path sets it.
        protected INavigationService NavigationService { get; set; }

        protected abstract void RegisterTypes(IContainerRegistry containerRegistry);

        protected abstract void OnInitialized();

        protected override void OnSleep()
        {
            foreach (var target in PageNavigationService.ShownTargets().OfType<IApplicationLifecycleAware>())
                target.OnSleep();
        }

        protected override void OnResume()
        {
            foreach (var target in PageNavigationService.ShownTargets().OfType<IApplicationLifecycleAware>())
                target.OnResume();
        }
    }

    public abstract class PrismApplication : PrismApplicationBase
    {
        protected PrismApplication()
        {
        }
    }
}
