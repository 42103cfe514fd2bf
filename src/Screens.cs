/*
 * Holds a fixed set of screen identifier strings, one per static field. Each value comes from
 * nameof, so it is exactly the field's own name, and no two fields can share a value.
 */
namespace DalriRa
{
	/// <summary>
	/// The fields are static readonly, not const, so other assemblies read their values at run time
	/// instead of copying them in when they compile.
	/// </summary>
	public static class Screens 
	{
		/// <summary>
		/// nameof is resolved at compile time, so NavigationPage holds "NavigationPage". Renaming a
		/// field changes its string too, and any comparison against the old text would then stop
		/// matching.
		/// </summary>
		public static readonly string NavigationPage = nameof(NavigationPage);
		public static readonly string MainPage = nameof(MainPage);
		public static readonly string LoginPage = nameof(LoginPage);
		public static readonly string SplashScreenPage = nameof(SplashScreenPage);
		public static readonly string MainTabbedPage = nameof(MainTabbedPage);
		public static readonly string NearMePage = nameof(NearMePage);
		public static readonly string AccountPage = nameof(AccountPage);
		public static readonly string CartPage = nameof(CartPage);
		public static readonly string OtherPage = nameof(OtherPage);
		public static readonly string SearchPage = nameof(SearchPage);
		public static readonly string ProductDetailPage = nameof(ProductDetailPage);
		public static readonly string WebPage = nameof(WebPage);
		public static readonly string PhotoGalleryPage = nameof(PhotoGalleryPage);
		public static readonly string FilterPage = nameof(FilterPage);
		public static readonly string AddToBasketPage = nameof(AddToBasketPage);
		public static readonly string RegisterPage = nameof(RegisterPage);
		public static readonly string ForgotPasswordPage = nameof(ForgotPasswordPage);
		public static readonly string SettingsPage = nameof(SettingsPage);
		public static readonly string NotificationPage = nameof(NotificationPage);
	}
}
