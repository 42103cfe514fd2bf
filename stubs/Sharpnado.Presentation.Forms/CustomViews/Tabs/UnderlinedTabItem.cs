// Stand-in of Sharpnado.Presentation.Forms, written for this app's headless host.
// A tab showing its Label text, coloured and underlined while selected.
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    public class UnderlinedTabItem : TabItem
    {
        public static readonly BindableProperty LabelProperty =
            BindableProperty.Create(nameof(Label), typeof(string), typeof(UnderlinedTabItem), null);

        public static readonly BindableProperty LabelSizeProperty =
            BindableProperty.Create(nameof(LabelSize), typeof(double), typeof(UnderlinedTabItem), 14d);

        public static readonly BindableProperty FontFamilyProperty =
            BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(UnderlinedTabItem), null);

        public static readonly BindableProperty SelectedTabColorProperty =
            BindableProperty.Create(nameof(SelectedTabColor), typeof(Color), typeof(UnderlinedTabItem), Color.Default,
                propertyChanged: (b, o, n) => ((UnderlinedTabItem)b).OnSelectionChanged());

        public static readonly BindableProperty UnselectedLabelColorProperty =
            BindableProperty.Create(nameof(UnselectedLabelColor), typeof(Color), typeof(UnderlinedTabItem), Color.Default,
                propertyChanged: (b, o, n) => ((UnderlinedTabItem)b).OnSelectionChanged());

        public static readonly BindableProperty UnderlineHeightProperty =
            BindableProperty.Create(nameof(UnderlineHeight), typeof(double), typeof(UnderlinedTabItem), 2d);

        readonly Xamarin.Forms.Label text;
        readonly BoxView underline;

        public UnderlinedTabItem()
        {
            text = new Xamarin.Forms.Label { HorizontalTextAlignment = TextAlignment.Center, VerticalOptions = LayoutOptions.CenterAndExpand };
            text.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding(nameof(Label), source: this));
            text.SetBinding(Xamarin.Forms.Label.FontSizeProperty, new Binding(nameof(LabelSize), source: this));
            text.SetBinding(Xamarin.Forms.Label.FontFamilyProperty, new Binding(nameof(FontFamily), source: this));
            underline = new BoxView { VerticalOptions = LayoutOptions.End };
            underline.SetBinding(HeightRequestProperty, new Binding(nameof(UnderlineHeight), source: this));
            Content = new StackLayout { Spacing = 0, Children = { text, underline } };
            OnSelectionChanged();
        }

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public double LabelSize { get => (double)GetValue(LabelSizeProperty); set => SetValue(LabelSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public Color SelectedTabColor { get => (Color)GetValue(SelectedTabColorProperty); set => SetValue(SelectedTabColorProperty, value); }
        public Color UnselectedLabelColor { get => (Color)GetValue(UnselectedLabelColorProperty); set => SetValue(UnselectedLabelColorProperty, value); }
        public double UnderlineHeight { get => (double)GetValue(UnderlineHeightProperty); set => SetValue(UnderlineHeightProperty, value); }

        protected override void OnSelectionChanged()
        {
            if (text == null)
                return;
            text.TextColor = IsSelected ? SelectedTabColor : UnselectedLabelColor;
            underline.Color = SelectedTabColor;
            underline.IsVisible = IsSelected;
        }
    }
}
