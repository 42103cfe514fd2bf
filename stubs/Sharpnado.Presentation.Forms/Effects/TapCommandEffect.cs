// Stand-in of Sharpnado.Presentation.Forms, written for this app's headless host.
// A view with Tap set is tappable as a whole; the platform's touch handler (the host) calls SendTap.
using System.Windows.Input;
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.Effects
{
    public static class TapCommandEffect
    {
        public static readonly BindableProperty TapProperty =
            BindableProperty.CreateAttached("Tap", typeof(ICommand), typeof(TapCommandEffect), null);

        public static readonly BindableProperty TapParameterProperty =
            BindableProperty.CreateAttached("TapParameter", typeof(object), typeof(TapCommandEffect), null);

        public static ICommand GetTap(BindableObject view) => (ICommand)view.GetValue(TapProperty);

        public static void SetTap(BindableObject view, ICommand value) => view.SetValue(TapProperty, value);

        public static object GetTapParameter(BindableObject view) => view.GetValue(TapParameterProperty);

        public static void SetTapParameter(BindableObject view, object value) => view.SetValue(TapParameterProperty, value);

        // Runs the view's Tap command with its TapParameter; false when it has none or it cannot execute.
        public static bool SendTap(BindableObject view)
        {
            var command = GetTap(view);
            var parameter = GetTapParameter(view);
            if (command == null || !command.CanExecute(parameter))
                return false;
            command.Execute(parameter);
            return true;
        }
    }
}
