// Stand-in of Sharpnado.Presentation.Forms, written for this app's headless host.
// A tab of a TabHostView. Each tab carries a TapGestureRecognizer, so a platform tap on it (the host sending
// TapGestureRecognizer.SendTapped) selects it in its TabHostView.
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews.Tabs
{
    public abstract class TabItem : ContentView
    {
        public static readonly BindableProperty IsSelectedProperty =
            BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(TabItem), false,
                propertyChanged: (b, o, n) => ((TabItem)b).OnSelectionChanged());

        protected TabItem()
        {
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => (Parent as TabHostView)?.SelectTab(this)) });
        }

        public bool IsSelected
        {
            get => (bool)GetValue(IsSelectedProperty);
            set => SetValue(IsSelectedProperty, value);
        }

        protected virtual void OnSelectionChanged()
        {
        }
    }
}
