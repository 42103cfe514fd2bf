/*
 * Builds the cart page's list cells in code and reports an analytics event each time the page
 * appears. The constructor hands the nested template the page itself through an object array, so
 * every cell built later can pull styling from the page's resources. Each cell binds its views to
 * a cart item, while its delete and quantity controls bind to commands on the page's binding
 * context. FindResource looks in the page's resources first and then in the application's
 * resources.
 */
using System.Linq;
using Xamarin.Forms;

using Xamarin.Forms.Xaml;
using DalriRa.Controls;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    public partial class CartPage : BasePage
    {



        /// <summary>
        /// Analytics service resolved once in the constructor and used on every appearance.
        /// </summary>
        IFirebaseAnalytics eventTracker;



        public CartPage()
        {
            InitializeComponent();
            // The list calls LoadDataTemplate for each cell it creates. Passing this inside
            // parentValues lets the template find the page, which the cell needs for resources and
            // command bindings.
            TheCartListView.ItemTemplate = new DataTemplate(new CartItemTemplate { parentValues = new object[] { this } }.LoadDataTemplate);
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        /// <summary>
        /// Sends a "CartPage" event with the device platform name each time the page is shown, not
        /// just on first load.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            var platform = Xamarin.Essentials.DeviceInfo.Platform;



            eventTracker.SendEvent("CartPage", new System.Collections.Generic.Dictionary<string, string>() {
                {"platform", platform.ToString() }
            });

        }


        private sealed partial class CartItemTemplate
        {
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // Takes the first CartPage in parentValues, or null if there is none. FindResource
                // handles a null page by going straight to the application resources.
                var cartPage = parentValues.OfType<CartPage>().FirstOrDefault();

                var productImage = new Image
                {
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 120d,
                    WidthRequest = 120d
                };
                // The cell's binding context is the cart item, so "Image", "Name", "TotalPrice"
                // and "Quantity" are resolved on that item.
                productImage.SetBinding(Image.SourceProperty, "Image");

                var imageHolder = new StackLayout { Margin = new Thickness(10d, 0d, 10d, 0d) };
                imageHolder.Children.Add(productImage);

                // Three rows: name and delete button, then price, then a fixed 40-unit quantity
                // row. The 22-unit second column matches the 22-wide delete button.
                var detailsGrid = new Grid { HorizontalOptions = LayoutOptions.FillAndExpand };
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                detailsGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40d) });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                detailsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(22d) });

                var nameLabel = new Label
                {
                    FontSize = 14d,
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = (Color)FindResource(cartPage, "TextColor"),
                    VerticalTextAlignment = TextAlignment.Center
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                Grid.SetRow(nameLabel, 0);
                Grid.SetColumn(nameLabel, 0);
                detailsGrid.Children.Add(nameLabel);

                var deleteButton = new Button
                {
                    BackgroundColor = Color.White,
                    FontFamily = (string)FindResource(cartPage, "MaterialFontFamily"),
                    FontSize = 21d,
                    HeightRequest = 22d,
                    Style = (Style)FindResource(cartPage, "round_icon_button"),
                    Text = "喝",
                    TextColor = (Color)FindResource(cartPage, "Primary"),
                    VerticalOptions = LayoutOptions.Center,
                    WidthRequest = 22d
                };
                // The command path starts at the page rather than the cell, so it resolves on the
                // page's binding context. The "." parameter passes the cart item itself to that
                // command.
                deleteButton.SetBinding(Button.CommandProperty, new Binding("BindingContext.DeleteCartCommand", source: cartPage));
                deleteButton.SetBinding(Button.CommandParameterProperty, ".");
                Grid.SetRow(deleteButton, 0);
                Grid.SetColumn(deleteButton, 1);
                detailsGrid.Children.Add(deleteButton);

                var boldFont = (string)FindResource(cartPage, "DalriRaFontBold");

                var priceSpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = boldFont,
                    FontSize = 14d
                };
                // Formats the total with exactly two decimals. For example, 12.5 is shown as
                // 12.50, using the current culture's decimal separator.
                priceSpan.SetBinding(Span.TextProperty, new Binding("TotalPrice", stringFormat: "{0:0.00}"));

                // A fixed currency suffix in a separate span. It shares the bold font of the
                // number, so the price reads as one run of text.
                var currencySpan = new Span
                {
                    FontAttributes = FontAttributes.Bold,
                    FontFamily = boldFont,
                    FontSize = 14d,
                    Text = "\u200E₺"
                };

                var formattedPrice = new FormattedString();
                formattedPrice.Spans.Add(priceSpan);
                formattedPrice.Spans.Add(currencySpan);

                var priceLabel = new Label
                {
                    FontFamily = boldFont,
                    HorizontalTextAlignment = TextAlignment.Start,
                    TextColor = (Color)FindResource(cartPage, "TextColor"),
                    VerticalTextAlignment = TextAlignment.Center,
                    FormattedText = formattedPrice
                };
                Grid.SetRow(priceLabel, 1);
                Grid.SetColumn(priceLabel, 0);
                // Spanning both columns lets the price use the width that the delete button column
                // takes in the row above.
                Grid.SetColumnSpan(priceLabel, 2);
                detailsGrid.Children.Add(priceLabel);

                var quantityGrid = new Grid { HeightRequest = 40d };
                quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(120d) });

                var quantityCaption = new Label
                {
                    FontSize = 14d,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    HorizontalTextAlignment = TextAlignment.Start,
                    Text = "Adet seçiniz",
                    VerticalTextAlignment = TextAlignment.Center
                };
                Grid.SetColumn(quantityCaption, 0);
                quantityGrid.Children.Add(quantityCaption);

                var quantityPicker = new NumericUpDown
                {
                    HeightRequest = 40d,
                    WidthRequest = 120d
                };
                quantityPicker.SetValue(Xamarin.Forms.Layout.PaddingProperty, new Thickness(0d));
                // The quantity is kept between 1 and 99, so the picker cannot go to zero. Removing
                // an item is left to the delete button.
                quantityPicker.SetValue(NumericUpDown.MaximumProperty, 99);
                quantityPicker.SetValue(NumericUpDown.MinimumProperty, 1);
                // Minus and plus both bind to the same page command, and both pass the same cart
                // item as the parameter.
                quantityPicker.SetBinding(NumericUpDown.MinusTappedCommandProperty, new Binding("BindingContext.UpdateQuantityCommand", source: cartPage));
                quantityPicker.SetBinding(NumericUpDown.MinusTappedCommandParameterProperty, ".");
                quantityPicker.SetBinding(NumericUpDown.PlusTappedCommandProperty, new Binding("BindingContext.UpdateQuantityCommand", source: cartPage));
                quantityPicker.SetBinding(NumericUpDown.PlusTappedCommandParameterProperty, ".");
                // The displayed value comes from the item's Quantity.
                quantityPicker.SetBinding(NumericUpDown.ValueProperty, "Quantity");
                Grid.SetColumn(quantityPicker, 1);
                quantityGrid.Children.Add(quantityPicker);

                Grid.SetRow(quantityGrid, 2);
                Grid.SetColumn(quantityGrid, 0);
                Grid.SetColumnSpan(quantityGrid, 2);
                detailsGrid.Children.Add(quantityGrid);

                // Places the image to the left and the details grid to the right, and the details
                // grid expands to fill the remaining width.
                var contentStack = new StackLayout { Orientation = StackOrientation.Horizontal };
                contentStack.Children.Add(imageHolder);
                contentStack.Children.Add(detailsGrid);

                var card = new Frame
                {
                    Margin = new Thickness(0d, 5d, 5d, 0d),
                    Padding = new Thickness(0d),
                    BackgroundColor = Color.White,
                    BorderColor = Color.White,
                    CornerRadius = 0f,
                    HasShadow = false,
                    Content = contentStack
                };
                Grid.SetRow(card, 0);

                var separator = new BoxView
                {
                    BackgroundColor = (Color)FindResource(cartPage, "GrayColor"),
                    HeightRequest = 1d
                };
                Grid.SetRow(separator, 1);

                // A star row holds the card and a 1-unit row below it holds the gray separator
                // line between cells.
                var rootGrid = new Grid();
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d) });
                rootGrid.Children.Add(card);
                rootGrid.Children.Add(separator);

                // A new ViewCell and view tree is returned on every call, so no views are shared
                // between cells.
                return new ViewCell { View = rootGrid };
            }

            /// <summary>
            /// Page resources take precedence over application resources for the same key.
            /// </summary>
            private static object FindResource(VisualElement page, string key)
            {
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out var value))
                    return value;
                // Per-platform fonts are stored as OnPlatform and convert to this platform's value.
                value = Application.Current.Resources[key];
                return value is OnPlatform<string> platformValue ? (string)platformValue : value;
            }
        }
    }
}
