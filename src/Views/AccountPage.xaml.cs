using System.Collections.Generic;
using Microsoft.AppCenter.Crashes;
using Prism.Events;
using Sharpnado.Presentation.Forms.CustomViews.Tabs;
using Xamarin.Essentials;
using Xamarin.Forms;
using DalriRa.Services.Firebase;
using DalriRa.ViewModels.Home;

namespace DalriRa.Views
{
	public partial class AccountPage:BasePage
	{
		IFirebaseAnalytics eventTracker;
			public AccountPage()
		{
			InitializeComponent();
			eventTracker = DependencyService.Get<IFirebaseAnalytics>();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			// DevicePlatform.ToString() gives names such as "Android" or "iOS".
			var platform = DeviceInfo.Platform;
			// Fires on every appearance, so each return to this page logs another event.
			eventTracker.SendEvent("AccountPage", new Dictionary<string, string> {
				{"platform", platform.ToString() } });
		}
	}
}
