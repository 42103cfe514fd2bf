using System;
using FFImageLoading.Forms;
using Sharpnado.Presentation.Forms.Effects;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace DalriRa.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MainPage : BasePage
	{
        /// <summary>
        /// Builds the list row in code: photo on top, then a two-column grid with the name on the
        /// left and a rounded price badge on the right.
        /// </summary>
        object LoadDataTemplate()
        {
            var photoImage = new CachedImage
            {
                Margin = new Thickness(0),
                Aspect = Aspect.Fill,
                CacheDuration = TimeSpan.Parse("15000.00:00:00"),
                CacheType = FFImageLoading.Cache.CacheType.All,
                DownsampleHeight = 90,
                DownsampleToViewSize = true,
                DownsampleUseDipUnits = true,
                DownsampleWidth = 400,
                FadeAnimationEnabled = true,
                HeightRequest = 160,
                HorizontalOptions = LayoutOptions.Fill,
                LoadingPriority = FFImageLoading.Work.LoadingPriority.Highest,
                RetryCount = 2,
                RetryDelay = 1000,
                StyleId = @"photoImage",
                VerticalOptions = LayoutOptions.Fill
            };
            photoImage.SetBinding(CachedImage.SourceProperty, "ImageUrl");

            var nameLabel = new Label
            {
                Margin = new Thickness(10, 10, 10, 3),
                FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label)),
                LineBreakMode = LineBreakMode.WordWrap,
                MaxLines = 2,
                TextColor = GetResource<Color>("GrayColorLighter"),
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetColumn(nameLabel, 0);
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var priceSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = GetResource<string>("DalriRaFontBold"),
                FontSize = GetResource<double>("MidMediumSize")
            };
            // Always two decimals, with the device's current culture choosing the separator; 12.5
            // shows as "12.50" in the invariant culture and "12,50" under a Turkish culture.
            priceSpan.SetBinding(Span.TextProperty, "Price", stringFormat: "{0:0.00}");

            var priceLabel = new Label
            {
                FontFamily = GetResource<string>("DalriRaFontBold"),
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FormattedText = new FormattedString
                {
                    Spans = {
                      priceSpan,
                      new Span {
                        FontAttributes = FontAttributes.Bold,
                        FontFamily = GetResource<string>("DalriRaFontBold"),
                        FontSize = GetResource<double>("MidMediumSize"),
                        Text = " "
                      },
                      new Span {
                        FontAttributes = FontAttributes.Bold,
                        FontFamily = GetResource<string>("DalriRaFontBold"),
                        FontSize = GetResource<double>("MidMediumSize"),
                        Text = "\u200E₺"
                      }
                    }
                }
            };

            var priceView = new PancakeView
            {
                Margin = new Thickness(10),
                BackgroundColor = GetResource<Color>("Primary"),
                CornerRadius = new CornerRadius(12, 0, 12, 12),
                Content = priceLabel
            };
            Grid.SetColumn(priceView, 1);

            var container = new StackLayout
            {
                HeightRequest = 240,
                IsClippedToBounds = true,
                Orientation = StackOrientation.Vertical,
                Spacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Children = {
                  new Frame {
                    // The frame supplies the 12-unit rounded corners and clips the photo to them.
                    Content = photoImage,
                    BackgroundColor = Color.White,
                    BorderColor = Color.White,
                    CornerRadius = 12,
                    HeightRequest = 160,
                    IsClippedToBounds = true,
                    Margin = new Thickness (
                      0,
                      0,
                      0,
                      10),
                    Padding = new Thickness (
                      0)
                  },
                  new Grid {
                    Children = {
                      nameLabel,
                      priceView
                    },
                    ColumnDefinitions = {
                      new ColumnDefinition {
                        // The name takes whatever width the fixed 140-unit price column leaves.
                        Width = GridLength.Star
                      },
                      new ColumnDefinition {
                        Width = new GridLength(140)
                      }
                    },
                    RowDefinitions = {
                      new RowDefinition {
                        // A fixed 60-unit row, together with the 160-unit photo and its 10-unit
                        // bottom margin, fills the 240-unit row height: 160 + 10 + 60 + 10 spare =
                        // 240.
                        Height = new GridLength(60)
                      }
                    }
                  }
                },
                Margin = new Thickness (
                  0),
                Padding = new Thickness (
                  0)
            };
            // The command lives on the page's view model, not on the row item, so the binding uses
            // the page as source and walks through its BindingContext; the row's own context is
            // the product.
            container.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.NavigateProductDetailCommand", source: this));
            // "." passes the whole row item (the product) as the command parameter, so the detail
            // navigation receives the tapped product itself.
            container.SetBinding(TapCommandEffect.TapParameterProperty, ".");
            container.SetValue(ViewEffect.TouchFeedbackColorProperty, GetResource<Color>("Accent"));

            return new ViewCell
            {
                View = container
            };
        }

        /// <summary>
        /// Looks in the page's own resources first and then in the application's. A missing key
        /// throws from the application dictionary, and a value of another type throws on the cast.
        /// </summary>
        T GetResource<T>(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            return (T)Application.Current.Resources[key];
        }
    }
}
