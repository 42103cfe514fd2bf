// Stand-in of Xamarin.Forms.GoogleMaps, written for this app's headless host.
// The map's state without the drawing: pins (Pins, plus those made from ItemsSource through ItemTemplate, whose
// content is a Pin bound to its item), the selected pin and the camera. The platform (the host) reports the
// user's touches through SendPinClicked, SendInfoWindowClicked and SendMapClicked.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// Camera changes take effect at once, with one CameraMoving event each; the library animates
    /// the native map and also raises move-started and idle events.
    /// </summary>
    public class Map : View
    {
        public static readonly BindableProperty ItemsSourceProperty =
            BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(Map), null,
                propertyChanged: (b, o, n) => ((Map)b).OnItemsSourceChanged((IEnumerable)o, (IEnumerable)n));

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(Map), null,
                propertyChanged: (b, o, n) => ((Map)b).BuildItemPins());

        public static readonly BindableProperty SelectedPinProperty =
            BindableProperty.Create(nameof(SelectedPin), typeof(Pin), typeof(Map), null, BindingMode.TwoWay);

        public static readonly BindableProperty IsShowingUserProperty =
            BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty MyLocationEnabledProperty =
            BindableProperty.Create(nameof(MyLocationEnabled), typeof(bool), typeof(Map), false);

        public static readonly BindableProperty MapTypeProperty =
            BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);

        public static readonly BindableProperty InitialCameraUpdateProperty =
            BindableProperty.Create(nameof(InitialCameraUpdate), typeof(CameraUpdate), typeof(Map), null,
                propertyChanged: (b, o, n) => { if (n != null) ((Map)b).MoveCamera((CameraUpdate)n); });

        readonly List<Pin> itemPins = new List<Pin>();

        public Map()
        {
            Pins = new ObservableCollection<Pin>();
        }

        public IList<Pin> Pins { get; }

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public Pin SelectedPin { get => (Pin)GetValue(SelectedPinProperty); set => SetValue(SelectedPinProperty, value); }
        public bool IsShowingUser { get => (bool)GetValue(IsShowingUserProperty); set => SetValue(IsShowingUserProperty, value); }
        public bool MyLocationEnabled { get => (bool)GetValue(MyLocationEnabledProperty); set => SetValue(MyLocationEnabledProperty, value); }
        public MapType MapType { get => (MapType)GetValue(MapTypeProperty); set => SetValue(MapTypeProperty, value); }

        // Where the camera starts; here every new value also moves the camera there.
        public CameraUpdate InitialCameraUpdate { get => (CameraUpdate)GetValue(InitialCameraUpdateProperty); set => SetValue(InitialCameraUpdateProperty, value); }

        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new Position(0, 0), 2);

        public event EventHandler<CameraMovingEventArgs> CameraMoving;
        public event EventHandler<PinClickedEventArgs> PinClicked;
        public event EventHandler<InfoWindowClickedEventArgs> InfoWindowClicked;
        public event EventHandler<MapClickedEventArgs> MapClicked;

        /// <summary>
        /// The animate argument is ignored here, so the camera always jumps.
        /// </summary>
        public void MoveToRegion(MapSpan region, bool animate = true) =>
            SetCamera(new CameraPosition(region.Center, region.Zoom));

        public void MoveCamera(CameraUpdate cameraUpdate) => SetCamera(cameraUpdate.CameraPosition);

        /// <summary>
        /// The duration is ignored: the camera has moved before the already-completed task is
        /// returned.
        /// </summary>
        public Task AnimateCamera(CameraUpdate cameraUpdate, TimeSpan? duration = null)
        {
            MoveCamera(cameraUpdate);
            return Task.CompletedTask;
        }

        // A tap on a pin: raises PinClicked, then selects the pin unless a handler set Handled.
        public bool SendPinClicked(Pin pin)
        {
            var args = new PinClickedEventArgs(pin);
            PinClicked?.Invoke(this, args);
            if (!args.Handled)
                SelectedPin = pin;
            return args.Handled;
        }

        // A tap on the info window of a pin.
        public void SendInfoWindowClicked(Pin pin) => InfoWindowClicked?.Invoke(this, new InfoWindowClickedEventArgs(pin));

        // A tap on the map away from any pin: clears the selection, then raises MapClicked.
        public void SendMapClicked(Position point)
        {
            SelectedPin = null;
            MapClicked?.Invoke(this, new MapClickedEventArgs(point));
        }

        void SetCamera(CameraPosition position)
        {
            CameraPosition = position;
            OnPropertyChanged(nameof(CameraPosition));
            CameraMoving?.Invoke(this, new CameraMovingEventArgs(position));
        }

        void OnItemsSourceChanged(IEnumerable oldSource, IEnumerable newSource)
        {
            if (oldSource is INotifyCollectionChanged oldCollection)
                oldCollection.CollectionChanged -= OnItemsChanged;
            if (newSource is INotifyCollectionChanged newCollection)
                newCollection.CollectionChanged += OnItemsChanged;
            BuildItemPins();
        }

        void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e) => BuildItemPins();

        void BuildItemPins()
        {
            foreach (var pin in itemPins)
                Pins.Remove(pin);
            if (itemPins.Contains(SelectedPin))
                SelectedPin = null;
            itemPins.Clear();
            if (ItemsSource == null || ItemTemplate == null)
                return;
            foreach (var item in ItemsSource.Cast<object>().ToList())
            {
                var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
                if (template.CreateContent() is Pin pin)
                {
                    pin.BindingContext = item;
                    itemPins.Add(pin);
                    Pins.Add(pin);
                }
            }
        }
    }
}
