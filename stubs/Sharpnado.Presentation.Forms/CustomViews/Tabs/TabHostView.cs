// Stand-in of Sharpnado.Presentation.Forms, written for this app's headless host.
// A row of tabs (its visual children, one grid column each). SelectedIndex is two-way: a tap on a tab
// (its TapGestureRecognizer, or SelectTab) sets it, and setting it marks the tab at that index selected.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    [ContentProperty(nameof(Tabs))]
    public class TabHostView : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(TabHostView), 0, BindingMode.TwoWay,
                propertyChanged: (b, o, n) => ((TabHostView)b).UpdateSelection());

        public TabHostView()
        {
            ColumnSpacing = 0;
            Tabs.CollectionChanged += OnTabsChanged;
        }

        public ObservableCollection<TabItem> Tabs { get; } = new ObservableCollection<TabItem>();

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public void SelectTab(TabItem tab)
        {
            int index = Tabs.IndexOf(tab);
            if (index >= 0)
                SelectedIndex = index;
        }

        void OnTabsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Children.Clear();
            ColumnDefinitions.Clear();
            for (int i = 0; i < Tabs.Count; i++)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                SetColumn(Tabs[i], i);
                Children.Add(Tabs[i]);
            }
            UpdateSelection();
        }

        void UpdateSelection()
        {
            for (int i = 0; i < Tabs.Count; i++)
                Tabs[i].IsSelected = i == SelectedIndex;
        }
    }
}
