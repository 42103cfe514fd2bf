// Stand-in of Sharpnado.Presentation.Forms, written for this app's headless host.
// A grid whose children share one cell; only the child at SelectedIndex is visible.
using Xamarin.Forms;

namespace Sharpnado.Presentation.Forms.CustomViews
{
    public class ViewSwitcher : Grid
    {
        public static readonly BindableProperty SelectedIndexProperty =
            BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(ViewSwitcher), 0,
                propertyChanged: (b, o, n) => ((ViewSwitcher)b).UpdateVisibility());

        /// <summary>
        /// Only stored. Switching is never animated here, whereas Sharpnado's ViewSwitcher animates
        /// when this is true.
        /// </summary>
        public static readonly BindableProperty AnimateProperty =
            BindableProperty.Create(nameof(Animate), typeof(bool), typeof(ViewSwitcher), true);

        public int SelectedIndex
        {
            get => (int)GetValue(SelectedIndexProperty);
            set => SetValue(SelectedIndexProperty, value);
        }

        public bool Animate
        {
            get => (bool)GetValue(AnimateProperty);
            set => SetValue(AnimateProperty, value);
        }

        protected override void OnAdded(View view)
        {
            base.OnAdded(view);
            view.IsVisible = Children.IndexOf(view) == SelectedIndex;
        }

        protected override void OnRemoved(View view)
        {
            base.OnRemoved(view);
            UpdateVisibility();
        }

        void UpdateVisibility()
        {
            for (int i = 0; i < Children.Count; i++)
                Children[i].IsVisible = i == SelectedIndex;
        }
    }
}
