/*
 * Builds the shared page frame in code: the navigation bar is hidden and replaced by a grid the
 * constructor lays out once. Pages fill BasePageContent and the two title bar slots, and each
 * slot's change callback moves the new view into a ContentView already placed in that grid.
 * ContentProperty makes BasePageContent the default XAML content, so a page's markup lands inside
 * the frame. ShowLogo and ShowTitle toggle the middle column's logo and title through bindings
 * whose source is the page itself.
 */
using Xamarin.Forms;

namespace DalriRa.Views
{
    /// <summary>
    /// The pages' frame: a title bar row (left content, logo or title, right content) over the
    /// page's own content.
    /// </summary>
    [ContentProperty(nameof(BasePageContent))]
    public class BasePage : ContentPage
    {
        /// <summary>
        /// False by default, so the logo stays hidden until a page turns it on.
        /// </summary>
        public static readonly BindableProperty ShowLogoProperty = BindableProperty.Create(
            propertyName: nameof(ShowLogo),
            returnType: typeof(bool),
            declaringType: typeof(BasePage),
            defaultValue: false);

        public static readonly BindableProperty ShowMenuProperty = BindableProperty.Create(
            propertyName: nameof(ShowMenu),
            returnType: typeof(bool),
            declaringType: typeof(BasePage),
            defaultValue: false);

        /// <summary>
        /// True by default, so the page's Title shows unless a page turns it off; if ShowLogo is
        /// also true, both appear, stacked.
        /// </summary>
        public static readonly BindableProperty ShowTitleProperty = BindableProperty.Create(
            propertyName: nameof(ShowTitle),
            returnType: typeof(bool),
            declaringType: typeof(BasePage),
            defaultValue: true);

        /// <summary>
        /// Has no default value, so it starts null and _content starts empty. The callback runs
        /// only when the value changes, and that is when the view moves into the layout.
        /// </summary>
        public static readonly BindableProperty BasePageContentProperty = BindableProperty.Create(
            propertyName: nameof(BasePageContent),
            returnType: typeof(View),
            declaringType: typeof(BasePage),
            propertyChanged: (bindable, oldValue, newValue) => ((BasePage)bindable)._content.Content = (View)newValue);

        /// <summary>
        /// Same pattern for the left slot: the view goes into _leftContent, column 0 of the title
        /// bar.
        /// </summary>
        public static readonly BindableProperty BasePageTitleBarLeftContentProperty = BindableProperty.Create(
            propertyName: nameof(BasePageTitleBarLeftContent),
            returnType: typeof(View),
            declaringType: typeof(BasePage),
            propertyChanged: (bindable, oldValue, newValue) => ((BasePage)bindable)._leftContent.Content = (View)newValue);

        /// <summary>
        /// Same pattern for the right slot: the view goes into _rightContent, column 2 of the title
        /// bar.
        /// </summary>
        public static readonly BindableProperty BasePageTitleBarRightContentProperty = BindableProperty.Create(
            propertyName: nameof(BasePageTitleBarRightContent),
            returnType: typeof(View),
            declaringType: typeof(BasePage),
            propertyChanged: (bindable, oldValue, newValue) => ((BasePage)bindable)._rightContent.Content = (View)newValue);

        /// <summary>
        /// Field initializers run before any constructor code, so these exist whenever a change
        /// callback touches them.
        /// </summary>
        private readonly ContentView _content = new ContentView();
        private readonly ContentView _leftContent = new ContentView();
        private readonly ContentView _rightContent = new ContentView();

        public BasePage()
        {
            // Hides the NavigationPage bar so that only this grid's title bar shows.
            NavigationPage.SetHasNavigationBar(this, false);

            var logo = new Image { Source = "logo.png", HeightRequest = 30 };
            // source: this binds to the page's own ShowLogo rather than to BindingContext.
            logo.SetBinding(IsVisibleProperty, new Binding(nameof(ShowLogo), source: this));

            var title = new Label
            {
                FontSize = 18,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            // Shows the page's own Title, so a Title set on the page appears here.
            title.SetBinding(Label.TextProperty, new Binding(nameof(Title), source: this));
            title.SetBinding(IsVisibleProperty, new Binding(nameof(ShowTitle), source: this));

            // The Auto side columns take the width of their slot content, and the star column
            // takes what is left for the logo and title.
            var titleBar = new Grid
            {
                Padding = new Thickness(10, 5),
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            titleBar.Children.Add(_leftContent, 0, 0);
            // A StackLayout is vertical by default, so the logo sits above the title when both are
            // visible.
            titleBar.Children.Add(new StackLayout { Children = { logo, title } }, 1, 0);
            titleBar.Children.Add(_rightContent, 2, 0);

            // RowSpacing 0 keeps the content right under the title bar. The Auto row fits the bar,
            // and the star row gives the content the remaining height.
            var root = new Grid
            {
                RowSpacing = 0,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star }
                }
            };
            root.Children.Add(titleBar, 0, 0);
            root.Children.Add(_content, 0, 1);
            // Pages supply their views through BasePageContent; because ContentProperty sends XAML
            // children there, this grid is not replaced.
            Content = root;
        }

        public bool ShowLogo
        {
            get => (bool)GetValue(ShowLogoProperty);
            set => SetValue(ShowLogoProperty, value);
        }

        public bool ShowMenu
        {
            get => (bool)GetValue(ShowMenuProperty);
            set => SetValue(ShowMenuProperty, value);
        }

        public bool ShowTitle
        {
            get => (bool)GetValue(ShowTitleProperty);
            set => SetValue(ShowTitleProperty, value);
        }

        public View BasePageContent
        {
            get => (View)GetValue(BasePageContentProperty);
            set => SetValue(BasePageContentProperty, value);
        }

        public View BasePageTitleBarLeftContent
        {
            get => (View)GetValue(BasePageTitleBarLeftContentProperty);
            set => SetValue(BasePageTitleBarLeftContentProperty, value);
        }

        public View BasePageTitleBarRightContent
        {
            get => (View)GetValue(BasePageTitleBarRightContentProperty);
            set => SetValue(BasePageTitleBarRightContentProperty, value);
        }
    }
}
