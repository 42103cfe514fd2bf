// Stand-in of Xamarin.Forms.StateSquid, written for this app's headless host.
// Attached to a layout (StackLayout, Grid): while CurrentState is not None and a StateView with that StateKey
// is in StateViews, the layout's own children are kept aside and the state view is its only child; back to
// None (or a state without a view) puts the children back in their order.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Xamarin.Forms.StateSquid
{
    /// <summary>
    /// Only CurrentState and StateViews are attached here; the library also has a custom state key
    /// and animated state changes.
    /// </summary>
    public static class StateLayout
    {
        public static readonly BindableProperty CurrentStateProperty =
            BindableProperty.CreateAttached("CurrentState", typeof(State), typeof(StateLayout), State.None,
                propertyChanged: (b, o, n) => Update(b));

        public static readonly BindableProperty StateViewsProperty =
            BindableProperty.CreateAttached("StateViews", typeof(IList<StateView>), typeof(StateLayout), null,
                propertyChanged: (b, o, n) =>
                {
                    if (o is INotifyCollectionChanged oldViews)
                        oldViews.CollectionChanged -= Controller(b).OnStateViewsChanged;
                    if (n is INotifyCollectionChanged newViews)
                        newViews.CollectionChanged += Controller(b).OnStateViewsChanged;
                    Update(b);
                },
                defaultValueCreator: b =>
                {
                    var views = new ObservableCollection<StateView>();
                    views.CollectionChanged += Controller(b).OnStateViewsChanged;
                    return views;
                });

        public static State GetCurrentState(BindableObject b) => (State)b.GetValue(CurrentStateProperty);

        public static void SetCurrentState(BindableObject b, State value) => b.SetValue(CurrentStateProperty, value);

        public static IList<StateView> GetStateViews(BindableObject b) => (IList<StateView>)b.GetValue(StateViewsProperty);

        public static void SetStateViews(BindableObject b, IList<StateView> value) => b.SetValue(StateViewsProperty, value);

        static readonly ConditionalWeakTable<BindableObject, LayoutController> controllers =
            new ConditionalWeakTable<BindableObject, LayoutController>();

        static LayoutController Controller(BindableObject b) => controllers.GetValue(b, key => new LayoutController(key));

        static void Update(BindableObject b) => Controller(b).Update();

        class LayoutController
        {
            readonly Layout<View> layout;
            readonly List<View> keptAside = new List<View>();
            StateView shown;
            bool updating;

            public LayoutController(BindableObject target)
            {
                layout = target as Layout<View>;
                if (layout != null)
                    layout.ChildAdded += OnChildAdded;
            }

            public void OnStateViewsChanged(object sender, NotifyCollectionChangedEventArgs e) => Update();

            // A child added while a state view is shown (the XAML may add children after setting the state)
            // is kept aside too, once the layout's own collection has finished its change.
            void OnChildAdded(object sender, ElementEventArgs e)
            {
                if (updating || shown == null || e.Element == shown)
                    return;
                Device.BeginInvokeOnMainThread(Update);
            }

            public void Update()
            {
                if (layout == null || updating)
                    return;
                updating = true;
                try
                {
                    var state = GetCurrentState(layout);
                    var views = (IList<StateView>)layout.GetValue(StateViewsProperty);
                    var wanted = state == State.None ? null : views?.FirstOrDefault(v => v.StateKey == state);

                    if (shown != null && shown != wanted)
                    {
                        layout.Children.Remove(shown);
                        shown = null;
                    }

                    if (wanted == null)
                    {
                        foreach (var child in keptAside)
                            layout.Children.Add(child);
                        keptAside.Clear();
                        return;
                    }

                    foreach (var child in layout.Children.Where(c => c != wanted).ToList())
                    {
                        layout.Children.Remove(child);
                        keptAside.Add(child);
                    }

                    if (shown == null)
                    {
                        if (layout is Grid grid)
                        {
                            Grid.SetRow(wanted, 0);
                            Grid.SetColumn(wanted, 0);
                            Grid.SetRowSpan(wanted, System.Math.Max(1, grid.RowDefinitions.Count));
                            Grid.SetColumnSpan(wanted, System.Math.Max(1, grid.ColumnDefinitions.Count));
                        }
                        shown = wanted;
                        layout.Children.Add(wanted);
                    }
                }
                finally
                {
                    updating = false;
                }
            }
        }
    }
}
