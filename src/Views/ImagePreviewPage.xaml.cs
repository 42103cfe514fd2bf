/*
 * Shows one image full-screen with the navigation bar hidden, where a double tap toggles the image
 * between normal and double size. Each time the page appears it sends an analytics event naming
 * the device platform, and the close button pops the modal page.
 */
using Prism.Navigation;
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using DalriRa.Helpers;
using DalriRa.ViewModels;

namespace DalriRa.Views
{
    public partial class ImagePreviewPage : ContentPage
    {
        private double currentScale = 1;
        private double startScale = 1;
        private double xOffset = 0;
        private double yOffset = 0;
        /// <summary>
        /// Duration of the zoom animation in milliseconds, as passed to ScaleTo.
        /// </summary>
        private const uint animationDuration = 100;

        private TapGestureRecognizer doubleTapGestureRecognizer;
        private PinchGestureRecognizer pinchGesture;

        DalriRa.Services.Firebase.IFirebaseAnalytics eventTracker;

        public ImagePreviewPage(ImageSource source)
        {
            InitializeComponent();

            NavigationPage.SetHasNavigationBar(this, false);
            TheImage.Source = source;
            doubleTapGestureRecognizer = new TapGestureRecognizer { NumberOfTapsRequired = 2 };
            doubleTapGestureRecognizer.Tapped += OnImagePreviewDoubleTapped;
            TheImage.GestureRecognizers.Add(doubleTapGestureRecognizer);

            // Resolved once here and used by OnAppearing on every appearance.
            eventTracker = DependencyService.Get<DalriRa.Services.Firebase.IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            DevicePlatform platform = DeviceInfo.Platform;

            eventTracker.SendEvent("ImagePreviewPage", new System.Collections.Generic.Dictionary<string, string>() {
                { "platform", platform.ToString() }
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        async void OnImagePreviewDoubleTapped(object sender, EventArgs args)
        {
            // The cast truncates the scale, so 1.5 becomes 1 and zooms to 2, while 2 returns the
            // image to 1.
            int scale = (int)TheImage.Scale;

            await TheImage.ScaleTo(scale == 1 ? 2 : 1, animationDuration, Easing.SinInOut);
        }

        async void OnCloseButtonClicked(object sender, EventArgs args)
        {
            // Removes the top page from the modal stack.
            await Navigation.PopModalAsync();
        }
    }
}
