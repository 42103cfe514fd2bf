/*
 * Base view model for the app's Prism pages. Its constructor rejects null services, keeps them for
 * subclasses and takes a one-time reading of network access. It exposes bindable title, icon, busy
 * and state properties and four cached navigation commands that refuse empty URIs. Helpers run an
 * operation through TaskHelper with IsBusy set while it runs. Lifecycle hooks other than
 * OnNavigatedTo are virtual and either empty or return a default.
 */
namespace DalriRa.ViewModels
{
    using System;
    using System.Threading.Tasks;
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Navigation;
    using Prism.Services;
    using Xamarin.Essentials;
    using Xamarin.Forms.StateSquid;
    using DalriRa.Helpers;
    using DalriRa.Logging;
    using DalriRa.Models;
    using DalriRa.Services.Dialog;

    public class ViewModelBase : BindableBase, INavigationAware, IInitialize, IInitializeAsync, IDestructible
    {
        /// <summary>
        /// Prefix that NavigateAbsoluteCommandExecute adds to make a URI absolute.
        /// </summary>
        private const string RootUriPrependText = "/";

        private bool _isNotConnected;
        private string _title;
        private string _icon;
        /// <summary>
        /// isBusy starts false and _isNotBusy true, so the pair begins opposite.
        /// </summary>
        private bool isBusy, _isNotBusy = true;
        private State _mainState, _currentState, _skeletonState;

        private DelegateCommand<string> _navigateAbsoluteCommand;
        private DelegateCommand<string> _navigateCommand;
        private DelegateCommand<string> _navigateModalCommand;
        private DelegateCommand<string> _navigateNonModalCommand;
        private string _customState;

        /// <summary>
        /// Each navigation command is created on first read and cached, so bindings keep one
        /// instance. The can-execute check rejects null or empty URIs.
        /// </summary>
        public DelegateCommand<string> NavigateAbsoluteCommand
        {
            get
            {
                if (_navigateAbsoluteCommand is null)
                {
                    _navigateAbsoluteCommand = new DelegateCommand<string>(NavigateAbsoluteCommandExecute, CanNavigateAbsoluteCommandExecute);
                }

                return _navigateAbsoluteCommand;
            }
        }

        public DelegateCommand<string> NavigateCommand
        {
            get
            {
                if (_navigateCommand is null)
                {
                    _navigateCommand = new DelegateCommand<string>(NavigateCommandExecute, CanNavigateCommandExecute);
                }

                return _navigateCommand;
            }
        }

        public DelegateCommand<string> NavigateModalCommand
        {
            get
            {
                if (_navigateModalCommand is null)
                {
                    _navigateModalCommand = new DelegateCommand<string>(NavigateModalCommandExecute, CanNavigateModalCommandExecute);
                }

                return _navigateModalCommand;
            }
        }

        public DelegateCommand<string> NavigateNonModalCommand
        {
            get
            {
                if (_navigateNonModalCommand is null)
                {
                    _navigateNonModalCommand = new DelegateCommand<string>(NavigateNonModalCommandExecute, CanNavigateNonModalCommandExecute);
                }

                return _navigateNonModalCommand;
            }
        }

        protected INavigationService NavigationService { get; }

        protected readonly IDialogService _dialogService;

        protected readonly ILoggingService Logging;

        protected IDeviceService _deviceService { get; }
         
        public ViewModelBase(INavigationService navigationService, IDialogService dialogService, IDeviceService deviceService, ILoggingService loggingService)
        {
            // Each service must be non-null; the first null one throws ArgumentNullException
            // naming that parameter.
            if (navigationService is null)
            {
                throw new ArgumentNullException(nameof(navigationService));
            }

            if (dialogService is null)
            {
                throw new ArgumentNullException(nameof(dialogService));
            }

            if (deviceService is null)
            {
                throw new ArgumentNullException(nameof(deviceService));
            }

            if (loggingService is null)
            {
                throw new ArgumentNullException(nameof(loggingService));
            }

            this._dialogService = dialogService;
            this._deviceService = deviceService;
            this.Logging = loggingService;
            this.NavigationService = navigationService;
            // Read once here and not refreshed in this class. Any access other than full Internet,
            // such as ConstrainedInternet, Local or None, counts as not connected.
            this.IsNotConnected = Connectivity.NetworkAccess is not NetworkAccess.Internet; // Don't add virtual for this!!!
        }

        ~ViewModelBase()
        {
        }

        public bool IsNotConnected
        {
            get => _isNotConnected;
            set
            {
                if (_isNotConnected == value)
                {
                    return;
                }

                _isNotConnected = value;
                RaisePropertyChanged();
            }
        }

        public string Title
        {
            get => _title;
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.SetProperty(ref _title, value);
            }
        }

        public string Icon
        {
            get => _icon;
            set
            {
                if (string.Equals(_icon, value, StringComparison.Ordinal))
                {
                    return;
                }

                _icon = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// IsBusy and IsNotBusy keep each other opposite. Setting IsBusy to true stores it and sets
        /// IsNotBusy to false. IsNotBusy's handler then tries to set IsBusy to true again and stops
        /// at the equality check. IsNotBusy's change is raised twice: once in its setter and once
        /// here.
        /// </summary>
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value)
                {
                    return;
                }

                isBusy = value;
                OnIsBusyChanged();
                this.RaisePropertyChanged(nameof(IsBusy));
                this.RaisePropertyChanged(nameof(IsNotBusy));
            }
        }

        /// <summary>
        /// Setting this side mirrors into IsBusy the same way, so either property can be bound or
        /// assigned.
        /// </summary>
        public bool IsNotBusy
        {
            get => _isNotBusy;
            set
            {
                if (_isNotBusy == value)
                {
                    return;
                }

                _isNotBusy = value;
                OnIsNotBusyChanged();
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// MainState, CurrentState and SkeletonState hold StateSquid State values for binding; each
        /// setter raises PropertyChanged only on a change.
        /// </summary>
        public State MainState
        {
            get => _mainState;
            set
            {
                if (_mainState == value)
                {
                    return;
                }

                _mainState = value;
                RaisePropertyChanged();
            }
        }

        public State CurrentState
        {
            get => _currentState;
            set
            {
                if (_currentState == value)
                {
                    return;
                }

                _currentState = value;
                RaisePropertyChanged();
            }
        }

        public State SkeletonState
        {
            get => _skeletonState;
            set
            {
                if (_skeletonState == value)
                {
                    return;
                }

                _skeletonState = value;
                RaisePropertyChanged();
            }
        }

        public string CustomState
        {
            get => _customState;
            set
            {
                if (string.Equals(_customState, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.SetProperty(ref _customState, value);
            }
        }

        private void OnIsBusyChanged()
        {
            IsNotBusy = !IsBusy;
        }

        private void OnIsNotBusyChanged()
        {
            IsBusy = !IsNotBusy;
        }

        /// <summary>
        /// Copies the navigation mode into the parameters under "__NavigationMode" for New and Back
        /// only; other modes add nothing. Any exception from reading or adding it is swallowed, so
        /// arrival on the page goes on.
        /// </summary>
        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
            try
            {
                var mode = parameters.GetNavigationMode();

                if (mode == NavigationMode.New)
                {
                    parameters.Add("__NavigationMode", NavigationMode.New);
                }

                if (mode == NavigationMode.Back)
                {
                    parameters.Add("__NavigationMode", NavigationMode.Back);
                }
            }
            catch (Exception)
            {
            }
        }

        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }

        public virtual void Destroy()
        {
        }

        /// <summary>
        /// Allows navigation unless a subclass overrides it.
        /// </summary>
        public virtual bool CanNavigate(INavigationParameters parameters) => true;

        protected virtual bool CanNavigateAbsoluteCommandExecute(string uri) => !string.IsNullOrEmpty(uri);

        protected virtual bool CanNavigateCommandExecute(string uri) => !string.IsNullOrEmpty(uri);

        protected virtual bool CanNavigateModalCommandExecute(string uri) => !string.IsNullOrEmpty(uri);

        protected virtual bool CanNavigateNonModalCommandExecute(string uri) => !string.IsNullOrEmpty(uri);

        /// <summary>
        /// The can-execute test is repeated because Execute can be called without checking
        /// CanExecute first. A URI without a leading slash gets one, so "MainPage" becomes
        /// "/MainPage", which Prism treats as absolute navigation that replaces the stack.
        /// </summary>
        protected virtual async void NavigateAbsoluteCommandExecute(string uri)
        {
            if (!CanNavigateAbsoluteCommandExecute(uri)) return;

            if (!uri.StartsWith(RootUriPrependText)) uri = $"{RootUriPrependText}{uri}";

            await NavigationService.NavigateAsync(uri, useModalNavigation: false);
        }

        /// <summary>
        /// Leaves the modal or non-modal choice to the NavigationService default.
        /// </summary>
        protected virtual async void NavigateCommandExecute(string uri)
        {
            if (!CanNavigateCommandExecute(uri)) return;

            await NavigationService.NavigateAsync(uri);
        }

        /// <summary>
        /// Same guard as the others, but forces modal navigation.
        /// </summary>
        protected virtual async void NavigateModalCommandExecute(string uri)
        {
            if (!CanNavigateModalCommandExecute(uri)) return;

            await NavigationService.NavigateAsync(uri, useModalNavigation: true);
        }

        protected virtual async void NavigateNonModalCommandExecute(string uri)
        {
            if (!CanNavigateNonModalCommandExecute(uri)) return;

            await NavigationService.NavigateAsync(uri, useModalNavigation: false);
        }

        /// <summary>
        /// IsBusy is set true when TaskHelper starts and false when it finishes. Errors go to
        /// TryWithErrorHandlingAsync with the optional onError callback, and the outcome comes back
        /// as a Status.
        /// </summary>
        protected async Task<OperationResult.Status> TryExecuteWithLoadingIndicatorsAsync(Task operation, Func<Exception, Task<bool>> onError = null)
        {
            return await TaskHelper.Create()
                                   .WhenStarting(() => IsBusy = true)
                                   .WhenFinished(() => IsBusy = false)
                                   .TryWithErrorHandlingAsync(operation, onError);
        }

        /// <summary>
        /// Generic form for operations that return a value; callers check IsError before reading
        /// Value, as NearMePageViewModel.Search does.
        /// </summary>
        protected async Task<OperationResult.Result<T>> TryExecuteWithLoadingIndicatorsAsync<T>(Task<T> operation, Func<Exception, Task<bool>> onError = null)
        {
            return await TaskHelper.Create()
                                   .WhenStarting(() => IsBusy = true)
                                   .WhenFinished(() => IsBusy = false)
                                   .TryWithErrorHandlingAsync(operation, onError);
        }

        #region -- IInitialize and IInitializeAsync implementation --

        /// <summary>
        /// No-op hooks for subclasses; the async one returns an already completed task.
        /// </summary>
        public virtual System.Threading.Tasks.Task InitializeAsync(INavigationParameters parameters)
        {
            return Task.CompletedTask;
        }

        public virtual void Initialize(INavigationParameters parameters)
        {
        }

        #endregion
    }
}
