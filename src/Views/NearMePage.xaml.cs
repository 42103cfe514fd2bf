/*
 * Shows a map page that starts centered on the saved default coordinates and, each time it
 * appears, logs an analytics event naming the device platform before trying to recenter on the
 * device's current location. The lookup asks for medium accuracy with a five-second timeout. Any
 * exception, a null location or a map error leaves the map where it was.
 */
using System;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using DalriRa.Controls;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    public partial class NearMePage : BasePage
    {
        IFirebaseAnalytics eventTracker;

        public NearMePage()
        {
            InitializeComponent();

            eventTracker = DependencyService.Get<IFirebaseAnalytics>();

            // The 3 km radius matches the recentering in OnAppearing, so both views use the same
            // zoom.
            TheMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(Helpers.Settings.DefaultLatitude, Helpers.Settings.DefaultLongitude), Distance.FromKilometers(3)), true);
        }

        /// <summary>
        /// Holds the token source for the current lookup only; it is created before the await and
        /// cleared afterwards.
        /// </summary>
        System.Threading.CancellationTokenSource cts;

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                var platform = DeviceInfo.Platform;

                eventTracker.SendEvent("NearMePage", new System.Collections.Generic.Dictionary<string, string> {
                               { "platform", platform.ToString() }
                           });

                var request = new GeolocationRequest(GeolocationAccuracy.Medium, TimeSpan.FromSeconds(5));
                cts = new System.Threading.CancellationTokenSource();
                var location = await Geolocation.GetLocationAsync(request, cts.Token);


                // Hands the map update to the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (location != null)
                    {
                        try
                        {
                            TheMap.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(location.Latitude, location.Longitude), Distance.FromKilometers(3)), true);
                        }
                        catch
                        {

                        }
                    }

                });

            }
            catch (Exception)
            {
                // Unable to get location
            }
            finally
            {
                // Runs whether the lookup succeeded or threw, so each appearance starts without a
                // leftover token source.
                cts?.Dispose();
                cts = null;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }
    }
}
