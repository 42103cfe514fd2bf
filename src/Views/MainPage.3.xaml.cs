using Sharpnado.Presentation.Forms.Effects;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;

namespace DalriRa.Views
{
    public partial class MainPage
    {
        private DataTemplate CreateCategoryItemTemplate()
        {
            return new DataTemplate(() =>
            {
                // A height of -1 leaves the height unrequested on platforms other than Android and
                // iOS.
                var card = new PancakeView
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(0),
                    HeightRequest = Device.RuntimePlatform == Device.Android
                        ? 35d
                        : Device.RuntimePlatform == Device.iOS ? 30d : -1d,
                    IsClippedToBounds = true
                };
                // The source is the page, not the item, so this path reaches the page's view model
                // command. The item's own binding context is the category.
                card.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.OnCategoryItemTappedCommand", source: this));
                // "." passes the whole category object as the command parameter.
                card.SetBinding(TapCommandEffect.TapParameterProperty, new Binding("."));
                card.SetBinding(ViewEffect.TouchFeedbackColorProperty, new Binding("Color"));

                var nameLabel = new Label
                {
                    Margin = new Thickness(0, 5, 0, 5),
                    FontSize = 16,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalTextAlignment = TextAlignment.Center
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.SetBinding(Label.TextColorProperty, new Binding("Color"));
                card.Content = nameLabel;

                var underline = new BoxView
                {
                    HeightRequest = 2
                };
                underline.SetBinding(BoxView.ColorProperty, new Binding("Color"));

                // Zero spacing keeps the underline flush beneath the card, and the right padding
                // separates neighbouring items.
                var layout = new StackLayout
                {
                    Padding = new Thickness(0, 0, 10, 0),
                    Spacing = 0
                };
                layout.Children.Add(card);
                layout.Children.Add(underline);

                return new ViewCell
                {
                    View = layout
                };
            });
        }
    }
}
