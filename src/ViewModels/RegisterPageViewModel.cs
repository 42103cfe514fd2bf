/*
 * Backs the sign-up form. Bindable properties hold the typed fields, the chosen city and a set of
 * newsletter topic flags, and turning any topic flag on also turns the general newsletter flag on.
 * The sign-up command first runs Validate, which stops at the first failing check and shows an
 * alert. It then builds a RegisterRequestDto from the properties, the push player id, a platform
 * code and the coordinates stored in Settings. A successful register call saves the returned
 * token, customer id and expiry into Settings, sends an analytics event and closes the modal page;
 * a failed call only shows an alert. The city command fills City from a picker over the local city
 * list, and two more commands open the shared web page screen.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Com.OneSignal;
using Plugin.ValidationRules;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using XF.Material.Forms.UI.Dialogs;
using DalriRa.Data;
using DalriRa.Extensions;
using DalriRa.Helpers;
using DalriRa.Logging;
using DalriRa.Models;
using DalriRa.Services;
using DalriRa.Services.Authentication.DTOs;
using DalriRa.Services.Common;
using DalriRa.Services.Dialog;
using DalriRa.Services.Firebase;

namespace DalriRa.ViewModels
{
    /// <summary>
    /// View model for the registration page; it uses NavigationService and _dialogService from
    /// ViewModelBase for alerts and page changes, and the base loading wrapper around the API call.
    /// </summary>
    public class RegisterPageViewModel : ViewModelBase
    {
        #region Dependencies

        /// <summary>
        /// Gives access to the authentication API used by the sign-up command.
        /// </summary>
        private readonly IRestPoolService _restPoolService;
        /// <summary>
        /// Fetched from the Xamarin.Forms DependencyService in the constructor rather than passed
        /// in by Prism, so it comes from whatever platform implementation is registered there.
        /// </summary>
        private IFirebaseAnalytics eventTracker;

        #endregion

        #region Templates

        private string _firstname;
        private string _lastname;
        private string _email;
        private string _password;
        /// <summary>
        /// Set only by the city picker in ExecuteShowCityAsync; its Id becomes CityPath in the
        /// register request.
        /// </summary>
        private CityModel _city;
        private string _phone;
        /// <summary>
        /// The six city flags here and the Tatil and Urun flags below map one-to-one to the News
        /// fields of the register request; turning any of them on also turns _isSelectedNewsletter
        /// on.
        /// </summary>
        private bool _isSelectedIstanbul;
        private bool _isSelectedAnkara;
        private bool _isSelectedIzmir;
        private bool _isSelectedBursa;
        private bool _isSelectedAdana;
        private bool _isSelectedAntalya;
        /// <summary>
        /// General newsletter consent; Validate refuses sign-up when it is off while any topic flag
        /// is on.
        /// </summary>
        private bool _isSelectedNewsletter;
        /// <summary>
        /// Must be true for Validate to pass.
        /// </summary>
        private bool _isSelectedTermsOfConditional;
        private bool _isSelectedTatil;
        private bool _isSelectedUrun;

        #endregion
        #region Constructors
        public RegisterPageViewModel(INavigationService navigationService,
                              IDialogService dialogService,
                              IDeviceService deviceService,
                              ILoggingService loggingService,
                              IRestPoolService restPoolService) : base(navigationService, dialogService, deviceService, loggingService)
        {
            _restPoolService = restPoolService;
            eventTracker = Xamarin.Forms.DependencyService.Get<IFirebaseAnalytics>();
        }

        #endregion

        #region Commands
        /// <summary>
        /// Each read of these command properties builds a new DelegateCommand that wraps the async
        /// method.
        /// </summary>
        public DelegateCommand SignupCommand => new DelegateCommand(async () => await ExecuteSignupAsync());
        public DelegateCommand ShowCityCommand => new DelegateCommand(async () => await ExecuteShowCityAsync());
        /// <summary>
        /// Opens the shared web page screen with a title and a source for the terms text; the next
        /// command does the same for the privacy text.
        /// </summary>
        public DelegateCommand ShowTermsOfConditionalCommand => new DelegateCommand(async () => await NavigationService.NavigateAsync(Screens.WebPage, ("title", "Kullanım Koşulları"), ("source", "https://mobileapi.dealsapp.example/htmls/kullanim.html")));
        public DelegateCommand ShowNonDisclosureAgreementCommand => new DelegateCommand(async () => await NavigationService.NavigateAsync(Screens.WebPage, ("title", "Gizlilik Sözleşmesi"), ("source", "https://mobileapi.dealsapp.example/htmls/gizlilik.html")));

        #endregion

        #region Properties

        /// <summary>
        /// The text properties below skip the update when the new value is ordinally equal to the
        /// old one, so a change that only differs in letter case still raises a notification.
        /// </summary>
        public string Firstname
        {
            get => _firstname;
            set
            {
                if (string.Equals(_firstname, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _firstname, value);
            }
        }
        public string Lastname
        {
            get => _lastname;
            set
            {
                if (string.Equals(_lastname, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _lastname, value);
            }
        }
        public string Email
        {
            get => _email;
            set
            {
                if (string.Equals(_email, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _email, value);
            }
        }
        public string Password
        {
            get => _password;
            set
            {
                if (string.Equals(_password, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _password, value);
            }
        }
        /// <summary>
        /// Compared with object.Equals, so whether a new pick counts as a change depends on how
        /// CityModel defines Equals.
        /// </summary>
        public CityModel City
        {
            get => _city;
            set
            {
                if (object.Equals(_city, value))
                {
                    return;
                }

                SetProperty(ref _city, value);
            }
        }
        public string Phone
        {
            get => _phone;
            set
            {
                if (string.Equals(_phone, value, StringComparison.Ordinal))
                {
                    return;
                }

                SetProperty(ref _phone, value);
            }
        }
        public bool IsSelectedIstanbul
        {
            get => _isSelectedIstanbul;
            set
            {
                if (_isSelectedIstanbul == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedIstanbul, value);

                // Turning this flag on also turns IsSelectedNewsletter on, but turning it off
                // leaves the newsletter flag as it was; every topic flag below follows the same
                // rule.
                if (_isSelectedIstanbul == true)
                    IsSelectedNewsletter = true;
            }
        }
        public bool IsSelectedAnkara
        {
            get => _isSelectedAnkara;
            set
            {
                if (_isSelectedAnkara == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedAnkara, value);

                if (_isSelectedAnkara == true)
                    IsSelectedNewsletter = true;
            }
        }
        public bool IsSelectedIzmir
        {
            get => _isSelectedIzmir;
            set
            {
                if (_isSelectedIzmir == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedIzmir, value);

                if (_isSelectedIzmir == true)
                    IsSelectedNewsletter = true;
            }
        }
        public bool IsSelectedBursa
        {
            get => _isSelectedBursa;
            set
            {
                if (_isSelectedBursa == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedBursa, value);

                if (_isSelectedBursa == true)
                    IsSelectedNewsletter = true;
            }
        }
        public bool IsSelectedAdana
        {
            get => _isSelectedAdana;
            set
            {
                if (_isSelectedAdana == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedAdana, value);

                if (_isSelectedAdana == true)
                    IsSelectedNewsletter = true;
            }
        }
        public bool IsSelectedAntalya
        {
            get => _isSelectedAntalya;
            set
            {
                if (_isSelectedAntalya == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedAntalya, value);

                if (_isSelectedAntalya == true)
                    IsSelectedNewsletter = true;
            }
        }
        /// <summary>
        /// Changing this flag never touches the topic flags, so the user can switch it off after
        /// picking a topic; Validate catches that combination.
        /// </summary>
        public bool IsSelectedNewsletter
        {
            get => _isSelectedNewsletter;
            set
            {
                if (_isSelectedNewsletter == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedNewsletter, value);
            }
        }
        public bool IsSelectedTermsOfConditional
        {
            get => _isSelectedTermsOfConditional;
            set
            {
                if (_isSelectedTermsOfConditional == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedTermsOfConditional, value);
            }
        }
        public bool IsSelectedTatil
        {
            get => _isSelectedTatil;
            set
            {
                if (_isSelectedTatil == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedTatil, value);

                if (_isSelectedTatil == true)
                    IsSelectedNewsletter = true;
            }
        }
        public bool IsSelectedUrun
        {
            get => _isSelectedUrun;
            set
            {
                if (_isSelectedUrun == value)
                {
                    return;
                }

                SetProperty(ref _isSelectedUrun, value);

                if (_isSelectedUrun == true)
                    IsSelectedNewsletter = true;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// No navigation parameters are read, so the form starts with null text fields, no city and
        /// every flag false.
        /// </summary>
        public override void Initialize(INavigationParameters parameters)
        {
        }

        #endregion
        #region Methods

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure: one warning alert is
        /// shown and false is returned, while true means every check passed. Because of
        /// ConfigureAwait(false), the code after an alert does not return to the UI thread.
        /// </summary>
        private async Task<bool> Validate()
        {
            // Each text field is checked with the IsNullOrWhiteSpace extension, in this order:
            // first name, last name, e-mail, phone, password.
            if (Firstname.IsNullOrWhiteSpace())
            {
                await _dialogService.ShowAlertAsync("Ad bilgisi boş olamaz!",
                                              AppResources.AlertTitleGeneralWarning,
                                              AppResources.AlertOK)
                                              .ConfigureAwait(false);
                return false;
            }

            if (Lastname.IsNullOrWhiteSpace())
            {
                await _dialogService.ShowAlertAsync("Soyad bilgisi boş olamaz!",
                                              AppResources.AlertTitleGeneralWarning,
                                              AppResources.AlertOK)
                                              .ConfigureAwait(false);
                return false;
            }

            if (Email.IsNullOrWhiteSpace())
            {
                await _dialogService.ShowAlertAsync("E-Posta bilgisi boş olamaz!",
                                              AppResources.AlertTitleGeneralWarning,
                                              AppResources.AlertOK)
                                              .ConfigureAwait(false);
                return false;
            }

            if (Phone.IsNullOrWhiteSpace())
            {
                await _dialogService.ShowAlertAsync("Telefon bilgisi boş olamaz!",
                                              AppResources.AlertTitleGeneralWarning,
                                              AppResources.AlertOK)
                                              .ConfigureAwait(false);
                return false;
            }

            if (Password.IsNullOrWhiteSpace())
            {
                await _dialogService.ShowAlertAsync("Şifre bilgisi boş olamaz!",
                                              AppResources.AlertTitleGeneralWarning,
                                              AppResources.AlertOK)
                                              .ConfigureAwait(false);
                return false;
            }

            // City stays null until ExecuteShowCityAsync assigns it.
            if (City.IsNullOrEmpty())
            {
                await _dialogService.ShowAlertAsync("Lütfen şehir seçiniz!",
                                              AppResources.AlertTitleGeneralWarning,
                                              AppResources.AlertOK)
                                              .ConfigureAwait(false);
                return false;
            }

            if (IsSelectedTermsOfConditional == false)
            {
                await _dialogService.ShowAlertAsync("Lütfen kullanım şartları seçeniğini onaylayın!",
                                              AppResources.AlertTitleGeneralWarning,
                                              AppResources.AlertOK)
                                              .ConfigureAwait(false);
                return false;
            }

            // Example: the user ticks Ankara, which turns the newsletter flag on, and then unticks
            // the newsletter. IsSelectedAnkara is now true and IsSelectedNewsletter false, so
            // sign-up is refused with an alert. When no topic flag is on, the newsletter flag may
            // have either value.
            if (IsSelectedAdana == true || IsSelectedAnkara == true || IsSelectedAntalya == true ||
                IsSelectedBursa == true || IsSelectedIstanbul == true || IsSelectedIzmir == true ||
                IsSelectedTatil == true || IsSelectedUrun == true)
            {
                if (IsSelectedNewsletter == false)
                {
                    await _dialogService.ShowAlertAsync("E-Bülten alabilmeniz için kampanyalardan e-posta yoluyla haberdar olmak istiyorum seçeneğini seçmelisiniz!",
                                              AppResources.AlertTitleGeneralWarning,
                                              AppResources.AlertOK)
                                              .ConfigureAwait(false);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Validates the form, sends the register request and, on success, stores the session in
        /// Settings and leaves the page. After the awaited validation the rest of the method may
        /// run off the UI thread, because ConfigureAwait(false) drops the captured context.
        /// </summary>
        private async Task ExecuteSignupAsync()
        {
            //validation
            if (await Validate().ConfigureAwait(false) == false)
            {
                return;
            }

            // The push player id is sent as UserId exactly as Settings currently holds it, which
            // is empty after a logout on the settings page has cleared it.
            var playerId = Settings.PlayerId;
            var deviceTypeId = "";
            // The platform is sent as a code: 200 on iOS and 300 on Android; on any other platform
            // the value stays as it was first set.
            if (Xamarin.Forms.Device.RuntimePlatform == "iOS")
            {
                deviceTypeId = "200";
            }
            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
            {
                deviceTypeId = "300";
            }
            // Coordinates are whatever Settings last holds; the splash screen updates them only
            // when location permission was already granted. They are written with a decimal point
            // whatever the device's culture.
            var lat = Settings.DefaultLatitude.ToString(CultureInfo.InvariantCulture);
            var lng = Settings.DefaultLongitude.ToString(CultureInfo.InvariantCulture);
            // Every form field and topic flag is copied across unchanged, with no trimming or
            // formatting, so text is sent exactly as typed. CityPath takes the Id of the picked
            // city.
            var registerRequest = new RegisterRequestDto()
            {
                IstanbulNews = IsSelectedIstanbul,
                AdanaNews = IsSelectedAdana,
                AnkaraNews = IsSelectedAnkara,
                AntalyaNews = IsSelectedAntalya,
                BursaNews = IsSelectedBursa,
                CityPath = City.Id,
                FirstName = Firstname,
                IzmirNews = IsSelectedIzmir,
                LastName = Lastname,
                MailAddress = Email,
                Password = Password,
                PhoneNumber = Phone,
                TatilNews = IsSelectedTatil,
                UrunNews = IsSelectedUrun,
                UserId = playerId,
                DeviceTypeId = deviceTypeId,
                Lat = lat,
                Long = lng
            };

            // The register call runs through the base loading wrapper; the result is checked
            // through IsError and, on success, read through Value.
            var authResult = await this.TryExecuteWithLoadingIndicatorsAsync(_restPoolService.AuthenticationAPI.Register(registerRequest));
            if (authResult.IsError)
            {
                // On failure only an alert is shown; the form keeps its values so the user can
                // retry, and nothing in Settings changes.
                await _dialogService.ShowAlertAsync("Kullanıcı oluşturulamadı! Lütfen tekrar deneyiniz",
                                            AppResources.AlertTitleGeneralWarning,
                                            AppResources.AlertOK);
                return;
            }

            // These three values are written before the analytics event and the navigation, so the
            // session is stored even if a later step fails; CustGuid is stored as its string form.
            Settings.Token = authResult.Value.Authtoken;
            Settings.CustGuid = authResult.Value.CustGuid.ToString();
            Settings.ExpireTimeTicks = authResult.Value.ExpireTimeTicks;

            //TRACKING
            eventTracker.SendEvent("sign_up", new System.Collections.Generic.Dictionary<string, string>
            {
                { "method", "email" }
            });

            // Closes the modally presented page and hands fromRegister = true to the page it
            // returns to.
            await NavigationService.GoBackAsync(new NavigationParameters()
            {
                { "fromRegister", true}
            }, useModalNavigation: true);
        }
        /// <summary>
        /// Shows the local city list in a material action dialog, which returns the index of the
        /// chosen name. The names are projected in list order, so that index maps straight back
        /// into the same list. Example: choosing the third name returns 2, and City becomes
        /// cities[2].
        /// </summary>
        private async Task ExecuteShowCityAsync()
        {
            var cities = CityListService.All();
            var response = await MaterialDialog.Instance.SelectActionAsync(title: "Şehir seçiniz",
                                                                     actions: cities.Select(s => s.Name).ToArray());
            // A negative index means no choice was made, and City keeps its previous value.
            if (response < 0)
            {
                return;
            }

            City = cities[response];
        }

        #endregion
    }
}
