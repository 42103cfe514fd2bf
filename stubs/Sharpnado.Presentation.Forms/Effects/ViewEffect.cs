// Stand-in of Sharpnado.Presentation.Forms, written for this app's headless host.
// The touch ripple colour is drawn by the platform; the value is only kept.
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.Effects
{
    public static class ViewEffect
    {
        public static readonly BindableProperty TouchFeedbackColorProperty =
            BindableProperty.CreateAttached("TouchFeedbackColor", typeof(Color), typeof(ViewEffect), Color.Default);

        public static Color GetTouchFeedbackColor(BindableObject view) => (Color)view.GetValue(TouchFeedbackColorProperty);

        public static void SetTouchFeedbackColor(BindableObject view, Color value) => view.SetValue(TouchFeedbackColorProperty, value);
    }
}
