/*
 * Logs an analytics event with the device platform each time the gallery appears, and opens a
 * tapped image in a modal preview page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Essentials;
using DalriRa.Helpers;
using DalriRa.Services.Firebase;
using Xamarin.Forms;

namespace DalriRa.Views
{
    public partial class PhotoGalleryPage : BasePage
    {
        IFirebaseAnalytics eventTracker;

        public PhotoGalleryPage()
        {
            InitializeComponent();
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var platform = DeviceInfo.Platform;
            // The event is sent on every appearance, so returning from the modal preview logs it
            // again.
            eventTracker.SendEvent("PhotoGalleryPage", new Dictionary<String, String>
            {
                { "platform", platform.ToString() }
            });
        }
        
        async void OnImageTapped(object sender, EventArgs e)
        {
                // The sender's Source is reused for the preview, so the preview shows the same
                // image that was tapped.
                var photoPreviewPage = new ImagePreviewPage(((FFImageLoading.Forms.CachedImage)sender).Source);                                
                await Navigation.PushModalAsync(NavigationPageHelper.Create(photoPreviewPage));
        }
    }
}
