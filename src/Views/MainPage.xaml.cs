/*
 * Builds the main page's three item templates in code and serves themed values from resources for
 * them. The category and sub-category templates create header cells, and the product template
 * creates one card per product. Each template binds its tap to a command on the page's
 * BindingContext and passes the tapped item as the parameter. The templates are registered before
 * the XAML is loaded, and an analytics event is sent each time the page appears.
 */
using System.Collections.Generic;
using Xamarin.Essentials;
using System;
using FFImageLoading.Forms;
using Sharpnado.Presentation.Forms.Effects;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;
using DalriRa.Services.Firebase;

namespace DalriRa.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : BasePage
    {
        /// <summary>
        /// Fetched once in the constructor and then used on every appearance, so the page logs
        /// through the same tracker instance each time.
        /// </summary>
        IFirebaseAnalytics eventTracker;

        public MainPage()
        {
            // The header's lists and the product rows take their templates from these resources.
            Resources.Add("CategoryItemTemplate", CreateCategoryItemTemplate());
            // Both header templates are registered before InitializeComponent, so the XAML loaded
            // there can already resolve them by key.
            Resources.Add("SubCategoryItemTemplate", CreateSubCategoryItemTemplate());
            // The method group is the template's factory, so LoadDataTemplate builds a fresh cell
            // tree for each realized product row.
            Resources.Add("ProductItemTemplate", new DataTemplate(LoadDataTemplate));
            InitializeComponent();
            // The tracker is resolved after the XAML is built and before OnAppearing can run, so
            // it is in place by the time the event is sent.
            eventTracker = DependencyService.Get<IFirebaseAnalytics>();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            var platform = DeviceInfo.Platform;
            // Fires on every appearance, including a return to this page, with a payload such as
            // platform = "Android" or "iOS".
            eventTracker.SendEvent("MainPage", new Dictionary<string, string> { ["platform"] = platform.ToString() });
        }

        private DataTemplate CreateCategoryItemTemplate()
        {
            // The factory runs once per realized item, so no views are shared between cells.
            return new DataTemplate(() =>
            {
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
                // With source: this, the path resolves against the page rather than the item, so
                // the tap reaches the page's view model command. The "." binding on the next line
                // passes the category item itself.
                card.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.OnCategoryItemTappedCommand", source: this));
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
                // Text, underline and touch feedback all bind to the item's Color, so changing
                // that one property restyles the whole cell, for example to mark a selection.
                nameLabel.SetBinding(Label.TextColorProperty, new Binding("Color"));
                card.Content = nameLabel;

                var underline = new BoxView
                {
                    HeightRequest = 2
                };
                underline.SetBinding(BoxView.ColorProperty, new Binding("Color"));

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

        private DataTemplate CreateSubCategoryItemTemplate()
        {
            // Same structure as the category cell, but with a fixed 30-unit height, a 14-point
            // font and the sub-category tap command. The label is centered through VerticalOptions
            // instead of VerticalTextAlignment.
            return new DataTemplate(() =>
            {
                var tab = new PancakeView
                {
                    Margin = new Thickness(0, 0, 0, 0),
                    BackgroundColor = Color.White,
                    CornerRadius = new CornerRadius(0),
                    HeightRequest = 30,
                    IsClippedToBounds = true
                };
                tab.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.OnSubCategoryItemTappedCommand", source: this));
                tab.SetBinding(TapCommandEffect.TapParameterProperty, new Binding("."));
                tab.SetBinding(ViewEffect.TouchFeedbackColorProperty, new Binding("Color"));

                var nameLabel = new Label
                {
                    FontSize = 14,
                    HorizontalTextAlignment = TextAlignment.Center,
                    VerticalOptions = LayoutOptions.Center
                };
                nameLabel.SetBinding(Label.TextProperty, new Binding("Name"));
                nameLabel.SetBinding(Label.TextColorProperty, new Binding("Color"));
                tab.Content = nameLabel;

                var underline = new BoxView { HeightRequest = 2 };
                underline.SetBinding(BoxView.ColorProperty, new Binding("Color"));

                var layout = new StackLayout
                {
                    Padding = new Thickness(0, 0, 10, 0),
                    Spacing = 0
                };
                layout.Children.Add(tab);
                layout.Children.Add(underline);

                return new ViewCell { View = layout };
            });
        }

        /// <summary>
        /// Builds one product card: a rounded photo frame over a grid that holds the name and a
        /// price badge. The whole card navigates to the product detail when tapped.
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
            // The name goes in the star column, so it takes whatever width is left after the
            // 140-unit price column.
            Grid.SetColumn(nameLabel, 0);
            nameLabel.SetBinding(Label.TextProperty, "Name");

            var priceSpan = new Span
            {
                FontAttributes = FontAttributes.Bold,
                FontFamily = GetResource<string>("DalriRaFontBold"),
                FontSize = GetResource<double>("MidMediumSize")
            };
            // Formats the price to two decimals, so 12.5 becomes "12.50". With the space and
            // symbol spans that follow, the label reads "12.50 ₺".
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

            // The radii run top-left, top-right, bottom-left, bottom-right, so the badge is
            // rounded on every corner except the top-right.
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
                        Width = GridLength.Star
                      },
                      new ColumnDefinition {
                        Width = new GridLength(140)
                      }
                    },
                    RowDefinitions = {
                      new RowDefinition {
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
            // The tapped product is passed to the page's NavigateProductDetailCommand.
            container.SetBinding(TapCommandEffect.TapProperty, new Binding("BindingContext.NavigateProductDetailCommand", source: this));
            container.SetBinding(TapCommandEffect.TapParameterProperty, ".");
            // Unlike the header cells, the feedback color is the fixed Accent resource, set once
            // with SetValue rather than bound to the item.
            container.SetValue(ViewEffect.TouchFeedbackColorProperty, GetResource<Color>("Accent"));

            return new ViewCell
            {
                View = container
            };
        }

        /// <summary>
        /// Looks in the page's own resources first and then falls back to the application's.
        /// </summary>
        T GetResource<T>(string key)
        {
            // Page-level values are cast directly with no OnPlatform conversion. A value of the
            // wrong type throws InvalidCastException.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (T)value;
            // Per-platform values are stored as OnPlatform and convert to this platform's value.
            value = Application.Current.Resources[key];
            // OnPlatform<T> converts implicitly to the value for the current platform, so a
            // per-platform font size resolves to a plain double. A key missing from the
            // application dictionary throws when it is indexed.
            return value is OnPlatform<T> platformValue ? platformValue : (T)value;
        }
    }
}
