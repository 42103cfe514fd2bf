// Stand-in of Xamarin.Forms.GoogleMaps, written for this app's headless host.
namespace Xamarin.Forms.GoogleMaps
{
    /// <summary>
    /// This only stores values; the library's Pin also has Rotation, ZIndex, Anchor and Flat
    /// settings, which this stub lacks.
    /// </summary>
    public class Pin : BindableObject
    {
        public static readonly BindableProperty AddressProperty = Create(nameof(Address), typeof(string), null);
        public static readonly BindableProperty IconProperty = Create(nameof(Icon), typeof(BitmapDescriptor), null);
        public static readonly BindableProperty IsDraggableProperty = Create(nameof(IsDraggable), typeof(bool), false);
        public static readonly BindableProperty IsVisibleProperty = Create(nameof(IsVisible), typeof(bool), true);
        public static readonly BindableProperty LabelProperty = Create(nameof(Label), typeof(string), null);
        public static readonly BindableProperty PositionProperty = Create(nameof(Position), typeof(Position), default(Position));
        public static readonly BindableProperty TagProperty = Create(nameof(Tag), typeof(object), null);
        public static readonly BindableProperty TypeProperty = Create(nameof(Type), typeof(PinType), PinType.Generic);

        static BindableProperty Create(string name, System.Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(Pin), defaultValue);

        public string Address { get => (string)GetValue(AddressProperty); set => SetValue(AddressProperty, value); }
        public BitmapDescriptor Icon { get => (BitmapDescriptor)GetValue(IconProperty); set => SetValue(IconProperty, value); }
        public bool IsDraggable { get => (bool)GetValue(IsDraggableProperty); set => SetValue(IsDraggableProperty, value); }
        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public Position Position { get => (Position)GetValue(PositionProperty); set => SetValue(PositionProperty, value); }
        public object Tag { get => GetValue(TagProperty); set => SetValue(TagProperty, value); }
        public PinType Type { get => (PinType)GetValue(TypeProperty); set => SetValue(TypeProperty, value); }
    }
}
