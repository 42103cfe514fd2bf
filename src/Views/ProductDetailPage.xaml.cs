using System.CodeDom.Compiler;
using System.Runtime.CompilerServices;
using FFImageLoading.Forms;
using Sharpnado.Presentation.Forms.CustomViews.Tabs;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;
using DalriRa.Helpers;
using DalriRa.Services.Firebase;
using DalriRa.ViewModels;
using System.Collections.Generic;

namespace DalriRa.Views
{
    public partial class ProductDetailPage : BasePage
    {
		readonly IFirebaseAnalytics eventTracker;

        public ProductDetailPage()
        {
            InitializeComponent();
            
            if (BindingContext is ProductDetailPageViewModel viewModel)
                viewModel.Map = TheMap;

			eventTracker = DependencyService.Get<IFirebaseAnalytics>();
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();

			DevicePlatform platform = DeviceInfo.Platform;
			
			eventTracker.SendEvent("ProductDetailPage", new Dictionary<string, string>
				{
					{"platform",platform.ToString()}
				});
		}

		private async void OnImageTapped(object sender, System.EventArgs e)
        {
			var imagePreviewPage = new ImagePreviewPage(((CachedImage)sender).Source);
			await Navigation.PushModalAsync(NavigationPageHelper.Create(imagePreviewPage));
        }
    }
}
