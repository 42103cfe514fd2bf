// Stand-in of the phone (the console host that runs the app headless): starts the server stand-in (unless an
// address is given), the Forms platform on a main loop of its own, the platform services and dialogs, then the
// app; does the renderer's appearing/disappearing duties; reads the screen and acts on it as a user would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Acr.UserDialogs;
using Com.OneSignal;
using DalriRa.Api;
using DalriRa.Helpers;
using DalriRa.Services;
using DalriRa.Services.Firebase;
using Flurl.Http;
using Microsoft.AspNetCore.Builder;
using MonkeyCache.FileStore;
using Plugin.FacebookClient;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using XF.Material.Forms.UI.Dialogs;

namespace DalriRa.Host
{
    public sealed class Phone : IDisposable
    {
        const int Patience = 10000;
        static readonly TimeSpan LongestCall = TimeSpan.FromSeconds(5);

        readonly MainLoop loop;
        readonly Dialogs dialogs;
        readonly Analytics analytics;
        readonly StatusBar statusBar = new StatusBar();
        readonly WebApplication server;
        readonly TextWriter output;
        readonly bool ownsDataDirectory;
        readonly Dictionary<HttpCall, DateTime> calls = new Dictionary<HttpCall, DateTime>();
        Action<HttpCall> beforeCall;
        Action<HttpCall> afterCall;
        PhoneTicker ticker;
        Application app;
        List<Page> shown = new List<Page>();
        bool tracking;
        bool disposed;

        Phone(PhoneOptions options)
        {
            output = options.Output;
            ownsDataDirectory = options.DataDirectory == null;
            DataDirectory = Path.GetFullPath(options.DataDirectory ?? Path.Combine(Path.GetTempPath(), "dalrira-phone-" + Guid.NewGuid().ToString("N")));
            Directory.CreateDirectory(DataDirectory);
            dialogs = new Dialogs(Print);
            analytics = new Analytics(DataDirectory);
            if (options.ApiUrl == null)
            {
                server = ApiServer.Start();
                ApiAddress = ApiServer.Address(server);
            }
            else
            {
                ApiAddress = options.ApiUrl;
            }
            if (!ApiAddress.EndsWith("/", StringComparison.Ordinal))
                ApiAddress += "/";
            loop = new MainLoop
            {
                IsBusy = Busy,
                AfterTurn = TrackPages,
                Quiet = OnQuiet,
                Error = e => Console.Error.WriteLine("HATA: " + e)
            };
            try
            {
                loop.Invoke(() => Boot(options));
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        /// <summary>Raised on the main thread each time the app settles, with the screen then.</summary>
        public event Action<string> Settled;

        public string ApiAddress { get; }

        public string DataDirectory { get; }

        /// <summary>The open dialog as the screen shows it, or null.</summary>
        public string Dialog => dialogs.Current;

        /// <summary>The analytics events so far, one line each ("name key=value ...").</summary>
        public IReadOnlyList<string> Events => analytics.Events;

        /// <summary>What the device opened so far ("Paylaş: ...", "Ara: ...", "Tarayıcı: ...", "Pano: ...").</summary>
        public IReadOnlyList<string> Opened
        {
            get { lock (DeviceStandIn.Log) return DeviceStandIn.Log.ToList(); }
        }

        /// <summary>The toast messages so far.</summary>
        public IReadOnlyList<string> Toasts => dialogs.Toasts;

        public bool StatusBarHidden => statusBar.Hidden;

        /// <summary>True once the app asked the platform to quit.</summary>
        public bool HasQuit { get; private set; }

        public static Phone Start(PhoneOptions options = null) => new Phone(options ?? new PhoneOptions());

        /// <summary>The current screen: the page title, the tab bar, the visible texts, the loading indicator and the open dialog.</summary>
        public string Screen() => loop.Invoke(ReadScreen, false);

        public void Tap(string text) => Touching(text, 1);

        public void DoubleTap(string text) => Touching(text, 2);

        /// <summary>Sets the text of the entry found by x:Name, placeholder or the label before it.</summary>
        public void Type(string field, string text) => OnField(field, input => Touch.Type(input, text));

        /// <summary>The entry's return key.</summary>
        public void Enter(string field) => OnField(field, Touch.Enter);

        /// <summary>The hardware back button: closes the open dialog, else goes back as Android does.</summary>
        public void Back()
        {
            loop.WaitSettled(Patience);
            loop.Invoke(() =>
            {
                if (dialogs.Current != null)
                {
                    dialogs.Answer(string.Empty);
                    return;
                }
                var main = app?.MainPage;
                if (main == null)
                    return;
                var modals = main.Navigation.ModalStack;
                var top = modals.Count > 0 ? modals[modals.Count - 1] : main;
                if (!top.SendBackButtonPressed() && modals.Count > 0)
                    main.Navigation.PopModalAsync();
            });
        }

        /// <summary>A push notification arrives, with one additional-data pair.</summary>
        public void Push(string key, string value, string title) => loop.Invoke(() =>
        {
            OneSignal.Current.Deliver(title, "Yeni fırsat", new Dictionary<string, object> { [key] = value });
        });

        /// <summary>Answers the open dialog (waiting for one to open): a choice's number or text, y/n, e/h, or the prompt's text.</summary>
        public void Answer(string line)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(Patience);
            while (Dialog == null && Left(deadline) > 0)
                loop.WaitNextSettle(loop.Generation, Left(deadline));
            if (!loop.Invoke(() => dialogs.Answer(line)))
                throw new ArgumentException("geçersiz cevap: " + line);
        }

        /// <summary>Waits until the app has settled; false when it has not within the time.</summary>
        public bool WaitSettled(int timeoutMs = Patience) => loop.WaitSettled(timeoutMs);

        /// <summary>Waits until the settled screen satisfies the condition and returns it; TimeoutException with the last screen otherwise.</summary>
        public string WaitUntil(Func<string, bool> screenCondition, int timeoutMs = Patience)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (true)
            {
                loop.WaitSettled(Left(deadline));
                var generation = loop.Generation;
                var screen = Screen();
                if (screenCondition(screen))
                    return screen;
                if (Left(deadline) <= 0)
                    throw new TimeoutException("The screen did not come in time. Last screen:\n" + screen);
                loop.WaitNextSettle(generation, Left(deadline));
            }
        }

        public void Run(Action action) => loop.Invoke(action);

        public T Run<T>(Func<T> func) => loop.Invoke(func);

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            try
            {
                loop?.Invoke(() => Application.Current = null);
            }
            catch (Exception)
            {
            }
            loop?.Stop();
            if (beforeCall != null || afterCall != null || app != null)
            {
                FlurlHttp.GlobalSettings.BeforeCall = beforeCall;
                FlurlHttp.GlobalSettings.AfterCall = afterCall;
            }
            UserDialogs.Instance = null;
            MaterialDialog.Instance = null;
            CrossFacebookClient.Current = null;
            OneSignal.Current.Reset();
            OneSignal.DataDirectory = null;
            Barrel.CacheDirectory = null;
            DeviceStandIn.Reset();
            Ticker.SetDefault(null);
            if (server != null)
            {
                server.StopAsync().GetAwaiter().GetResult();
                ((IDisposable)server).Dispose();
            }
            if (ownsDataDirectory)
            {
                try
                {
                    Directory.Delete(DataDirectory, true);
                }
                catch (IOException)
                {
                }
            }
        }

        void Boot(PhoneOptions options)
        {
            DeviceStandIn.Reset();
            DeviceStandIn.DataDirectory = DataDirectory;
            DeviceStandIn.LocationFix = options.Location is { } fix ? new Location(fix.Latitude, fix.Longitude) : null;
            DeviceStandIn.Opened = Print;
            Barrel.CacheDirectory = Path.Combine(DataDirectory, "cache");
            OneSignal.Current.Reset();
            OneSignal.DataDirectory = DataDirectory;
            Settings.ApiAddress = ApiAddress;

            Device.PlatformServices = new PlatformServices(loop, OpenUri, () => HasQuit = true);
            Device.Info = new PhoneDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            Ticker.SetDefault(ticker = new PhoneTicker(loop));
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(new SystemResources());
            DependencyService.RegisterSingleton<IFirebaseAnalytics>(analytics);
            DependencyService.RegisterSingleton<IStatusBar>(statusBar);
            UserDialogs.Instance = new UserDialogsStandIn(dialogs);
            MaterialDialog.Instance = new MaterialDialogStandIn(dialogs);
            CrossFacebookClient.Current = new FacebookStandIn(dialogs);

            beforeCall = FlurlHttp.GlobalSettings.BeforeCall;
            afterCall = FlurlHttp.GlobalSettings.AfterCall;
            FlurlHttp.GlobalSettings.BeforeCall = call =>
            {
                lock (calls)
                    calls[call] = DateTime.UtcNow;
                beforeCall?.Invoke(call);
            };
            FlurlHttp.GlobalSettings.AfterCall = call =>
            {
                lock (calls)
                    calls.Remove(call);
                afterCall?.Invoke(call);
            };

            app = new App();
            if (options.OpenNotification is { } open)
                OneSignal.Current.Open(new Dictionary<string, object> { [open.Key] = open.Value });
        }

        // A request long in flight (a server that does not answer) no longer holds the screen back.
        bool Busy()
        {
            if (ticker?.Running == true)
                return true;
            var now = DateTime.UtcNow;
            lock (calls)
                return calls.Values.Any(started => now - started < LongestCall);
        }

        void OnQuiet()
        {
            var screen = ReadScreen();
            Settled?.Invoke(screen);
        }

        string ReadScreen()
        {
            var text = new ScreenReader(ShownPages()).Text();
            if (dialogs.Loading != null)
                text += $"({dialogs.Loading})\n";
            if (dialogs.Current != null)
                text += dialogs.Current + "\n";
            return text.TrimEnd();
        }

        // The shown pages: MainPage or the top modal, then down through NavigationPage and TabbedPage.
        List<Page> ShownPages()
        {
            var pages = new List<Page>();
            var page = app?.MainPage;
            if (page == null)
                return pages;
            var modals = page.Navigation.ModalStack;
            if (modals.Count > 0)
                page = modals[modals.Count - 1];
            for (; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
                pages.Add(page);
            return pages;
        }

        // The renderer's duty after each turn: Disappearing to what is no longer shown, Appearing to what now is
        // (Page.SendAppearing runs OnAppearing once per showing and goes on to a container's current child).
        void TrackPages()
        {
            if (tracking)
                return;
            tracking = true;
            try
            {
                for (var round = 0; round < 10; round++)
                {
                    var now = ShownPages();
                    if (now.SequenceEqual(shown))
                        return;
                    var old = shown;
                    shown = now;
                    foreach (var page in Enumerable.Reverse(old).Where(p => !now.Contains(p)))
                        page.SendDisappearing();
                    foreach (var page in now)
                        page.SendAppearing();
                }
            }
            finally
            {
                tracking = false;
            }
        }

        void Touching(string text, int taps) => Attempt(text, () =>
        {
            var action = Touch.Tap(new ScreenReader(ShownPages()), text, taps);
            action?.Invoke();
            return action != null;
        });

        void OnField(string field, Action<InputView> act) => Attempt(field, () =>
        {
            var input = Touch.Field(new ScreenReader(ShownPages()), field);
            if (input != null)
                act(input);
            return input != null;
        });

        // Retries at each settle until the target is on the screen (no dialog over it), for up to Patience.
        void Attempt(string what, Func<bool> attempt)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(Patience);
            while (true)
            {
                loop.WaitSettled(Left(deadline));
                var generation = loop.Generation;
                if (loop.Invoke(() => dialogs.Current == null && attempt() && Acted(), false))
                    return;
                if (Left(deadline) <= 0)
                    throw new InvalidOperationException("bulunamadı: " + what);
                loop.WaitNextSettle(generation, Left(deadline));
            }
        }

        // A command that found its target counts as the app's work (the renderer's duties run after it).
        bool Acted()
        {
            loop.Post(() => { });
            return true;
        }

        static int Left(DateTime deadline) => Math.Max(0, (int)(deadline - DateTime.UtcNow).TotalMilliseconds);

        void OpenUri(Uri uri)
        {
            var line = "Tarayıcı: " + uri.AbsoluteUri;
            lock (DeviceStandIn.Log)
                DeviceStandIn.Log.Add(line);
            Print(line);
        }

        void Print(string line) => output?.WriteLine(line);
    }
}
