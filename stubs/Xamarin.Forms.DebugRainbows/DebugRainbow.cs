// Stand-in of Xamarin.Forms.DebugRainbows, written for this app's headless host.
// The pages set DebugRainbow.IsDebug="False"; the flag is kept and has no effect.
namespace Xamarin.Forms.DebugRainbows
{
    public static class DebugRainbow
    {
        public static readonly BindableProperty IsDebugProperty =
            BindableProperty.CreateAttached("IsDebug", typeof(bool), typeof(DebugRainbow), false);

        public static bool GetIsDebug(BindableObject view) => (bool)view.GetValue(IsDebugProperty);

        public static void SetIsDebug(BindableObject view, bool value) => view.SetValue(IsDebugProperty, value);
    }
}
