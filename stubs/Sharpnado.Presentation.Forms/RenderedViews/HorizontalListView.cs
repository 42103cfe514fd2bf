// Stand-in of Sharpnado.Presentation.Forms, written for this app's headless host.
// A horizontal row of item views built from ItemsSource through ItemTemplate (a template whose content is a
// ViewCell gives its View; a template whose content is a View gives that view). The built rows are this
// layout's Children, in item order, each with its item as BindingContext; they are rebuilt when ItemsSource
// is replaced or its collection changes.
using System.Collections;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.RenderedViews
{
    public enum SnapStyle
    {
        None,
        Start,
        Center
    }

    public enum HorizontalListViewLayout
    {
        Linear,
        Grid,
        Carousel
    }

    /// <summary>
    /// A plain horizontal StackLayout in which nothing scrolls or recycles views, unlike
    /// Sharpnado's natively rendered list.
    /// </summary>
    public class HorizontalListView : StackLayout
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(HorizontalListView), null,
                propertyChanged: (b, o, n) => ((HorizontalListView)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(HorizontalListView), null,
                propertyChanged: (b, o, n) => ((HorizontalListView)b).BuildRows());

        public static readonly BindableProperty CurrentIndexProperty =
            BindableProperty.Create(nameof(CurrentIndex), typeof(int), typeof(HorizontalListView), -1, BindingMode.TwoWay);

        public static readonly BindableProperty ItemHeightProperty =
            BindableProperty.Create(nameof(ItemHeight), typeof(double), typeof(HorizontalListView), -1d,
                propertyChanged: (b, o, n) => ((HorizontalListView)b).SizeRows());

        public static readonly BindableProperty ItemWidthProperty =
            BindableProperty.Create(nameof(ItemWidth), typeof(double), typeof(HorizontalListView), -1d,
                propertyChanged: (b, o, n) => ((HorizontalListView)b).SizeRows());

        public static readonly BindableProperty ItemSpacingProperty =
            BindableProperty.Create(nameof(ItemSpacing), typeof(double), typeof(HorizontalListView), 0d,
                propertyChanged: (b, o, n) => ((HorizontalListView)b).Spacing = (double)n);

        public static readonly BindableProperty CollectionPaddingProperty =
            BindableProperty.Create(nameof(CollectionPadding), typeof(Thickness), typeof(HorizontalListView), default(Thickness),
                propertyChanged: (b, o, n) => ((HorizontalListView)b).Padding = (Thickness)n);

        /// <summary>
        /// Only stored. No snapping happens here, while Sharpnado snaps items at Start or Center on
        /// scroll.
        /// </summary>
        public static readonly BindableProperty SnapStyleProperty =
            BindableProperty.Create(nameof(SnapStyle), typeof(SnapStyle), typeof(HorizontalListView), SnapStyle.None);

        /// <summary>
        /// Only stored. Every layout gives one horizontal row, while Sharpnado lays out Grid and
        /// Carousel differently.
        /// </summary>
        public static readonly BindableProperty ListLayoutProperty =
            BindableProperty.Create(nameof(ListLayout), typeof(HorizontalListViewLayout), typeof(HorizontalListView), HorizontalListViewLayout.Linear);

        public HorizontalListView()
        {
            Orientation = StackOrientation.Horizontal;
            Spacing = 0;
        }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public int CurrentIndex { get => (int)GetValue(CurrentIndexProperty); set => SetValue(CurrentIndexProperty, value); }
        public double ItemHeight { get => (double)GetValue(ItemHeightProperty); set => SetValue(ItemHeightProperty, value); }
        public double ItemWidth { get => (double)GetValue(ItemWidthProperty); set => SetValue(ItemWidthProperty, value); }
        public double ItemSpacing { get => (double)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public Thickness CollectionPadding { get => (Thickness)GetValue(CollectionPaddingProperty); set => SetValue(CollectionPaddingProperty, value); }
        public SnapStyle SnapStyle { get => (SnapStyle)GetValue(SnapStyleProperty); set => SetValue(SnapStyleProperty, value); }
        public HorizontalListViewLayout ListLayout { get => (HorizontalListViewLayout)GetValue(ListLayoutProperty); set => SetValue(ListLayoutProperty, value); }

        void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnCollectionChanged;
            if (newSource is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnCollectionChanged;
            BuildRows();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildRows();

        void BuildRows()
        {
            Children.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource)
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                var content = template.CreateContent();
                View row;
                if (content is ViewCell cell)
                {
                    row = cell.View;
                    cell.View = null;
                }
                else
                {
                    row = content as View;
                }
                if (row == null)
                    continue;
                row.BindingContext = item;
                Size(row);
                Children.Add(row);
            }
        }

        void SizeRows()
        {
            foreach (var row in Children)
                Size(row);
        }

        void Size(View row)
        {
            if (ItemHeight >= 0)
                row.HeightRequest = ItemHeight;
            if (ItemWidth >= 0)
                row.WidthRequest = ItemWidth;
        }
    }
}
