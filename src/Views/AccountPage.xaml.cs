/*
 * Code-behind for a XAML page that, each time the page appears, sends an analytics event named
 * after the page, with the device platform as its only parameter.
 */
using System.Collections.Generic;
using Prism.Events;
using Sharpnado.Presentation.Forms.CustomViews.Tabs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AccountPage:BasePage
	{
		IFirebaseAnalytics eventTracker;
			public AccountPage()
		{
			InitializeComponent();
			// Resolved once here and reused on every later appearance of the page.
			eventTracker = DependencyService.Get<IFirebaseAnalytics>();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			var platform = DeviceInfo.Platform;
			eventTracker.SendEvent("AccountPage", new Dictionary<string, string> {
				{"platform", platform.ToString() } });
		}
	}
}
