// Stand-in of Xamarin.Forms.StateSquid, written for this app's headless host.
// The view a StateLayout shows while its CurrentState equals StateKey.
namespace Xamarin.Forms.StateSquid
{
    public class StateView : ContentView
    {
        public static readonly BindableProperty StateKeyProperty =
            BindableProperty.Create(nameof(StateKey), typeof(State), typeof(StateView), State.None);

        public State StateKey
        {
            get => (State)GetValue(StateKeyProperty);
            set => SetValue(StateKeyProperty, value);
        }
    }
}
