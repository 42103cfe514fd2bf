// Stand-in of the phone (the console host that runs the app headless): what a finger does on the text screen,
// through the entry points a platform renderer calls (Button.SendClicked, TapGestureRecognizer.SendTapped,
// ListView.NotifyRowTapped, TabbedPage.CurrentPage, the map's pin events, Entry.SendCompleted).
using System;
using System.Collections.Generic;
using System.Linq;
using DalriRa.Views;
using Sharpnado.Presentation.Forms.Effects;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace DalriRa.Host
{
    static class Touch
    {
        /// <summary>What a tap (taps: 1, or 2 for a double tap) on the first tappable element showing text does; null if none.</summary>
        public static Action Tap(ScreenReader screen, string text, int taps)
        {
            text = ScreenReader.Icon(text);
            foreach (var exact in new[] { true, false })
            {
                foreach (var item in screen.Items.Where(i => Matches(i.Text, text, exact)))
                {
                    var action = Resolve(screen, item, taps);
                    if (action != null)
                        return action;
                }
            }
            return null;
        }

        /// <summary>The entry (or editor) named field (x:Name), with that placeholder, or after a label showing it.</summary>
        public static InputView Field(ScreenReader screen, string field)
        {
            var inputs = screen.Items.Where(i => i.Element is InputView input && input.IsEnabled).ToList();
            foreach (var exact in new[] { true, false })
            {
                var named = inputs.FirstOrDefault(i => Matches(i.Element.StyleId, field, exact) || Matches(Placeholder(i.Element), field, exact));
                if (named != null)
                    return (InputView)named.Element;
                var label = screen.Items.FindIndex(i => i.Element is Label && Matches(i.Text, field, exact));
                var next = label < 0 ? null : screen.Items.Skip(label + 1).FirstOrDefault(inputs.Contains);
                if (next != null)
                    return (InputView)next.Element;
            }
            return null;
        }

        public static void Type(InputView input, string text) => ((IElementController)input).SetValueFromRenderer(InputView.TextProperty, text);

        public static void Enter(InputView input)
        {
            if (input is Entry entry)
                entry.SendCompleted();
            else if (input is Editor editor)
                editor.SendCompleted();
        }

        static bool Matches(string shown, string wanted, bool exact)
        {
            if (string.IsNullOrEmpty(shown) || wanted == null)
                return false;
            wanted = wanted.Trim();
            return exact ? shown == wanted : shown.IndexOf(wanted, StringComparison.CurrentCultureIgnoreCase) >= 0;
        }

        static string Placeholder(Element input) => (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder;

        static Action Resolve(ScreenReader screen, ScreenItem item, int taps)
        {
            if (item.Target is Pin pin)
            {
                var map = (Map)item.Element;
                // A first tap raises PinClicked. A tap on the pin that is already selected raises
                // InfoWindowClicked here, whereas on an Android phone that needs a tap on the info
                // window itself.
                return taps != 1 ? (Action)null : () =>
                {
                    if (map.SelectedPin == pin)
                        map.SendInfoWindowClicked(pin);
                    else
                        map.SendPinClicked(pin);
                };
            }
            if (item.Target is Page tab)
                return taps != 1 ? (Action)null : () => SelectTab(screen.Tabs, tab);
            if (item.Element is Map clicked)
                return taps != 1 ? (Action)null : () => clicked.SendMapClicked(clicked.CameraPosition.Target);

            var layoutSeen = false;
            for (var element = item.Element; element != null && !(element is Page); element = element.Parent)
            {
                var action = ActionOf(screen, element, taps);
                if (action != null)
                    return (element as VisualElement)?.IsEnabled == false ? null : action;
                // A label beside a check box: the nearest layout around it holds exactly one.
                if (!layoutSeen && item.Element is Label && element is Layout layout)
                {
                    layoutSeen = true;
                    var boxes = Visible(layout).OfType<CheckBox>().ToList();
                    if (boxes.Count == 1 && boxes[0].IsEnabled && taps == 1)
                        return () => boxes[0].IsChecked = !boxes[0].IsChecked;
                }
            }
            return null;
        }

        static Action ActionOf(ScreenReader screen, Element element, int taps)
        {
            switch (element)
            {
                case Button button:
                    return taps == 1 ? button.SendClicked : (Action)null;
                case CheckBox box:
                    return taps == 1 ? () => box.IsChecked = !box.IsChecked : (Action)null;
                case Cell cell when screen.Rows.TryGetValue(cell, out var row):
                    return taps == 1 ? () => row.List.NotifyRowTapped(row.Index, cell) : (Action)null;
                case View view:
                    var gesture = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(g => g.NumberOfTapsRequired == taps);
                    if (gesture != null)
                        return () => gesture.SendTapped(view);
                    if (taps == 1 && TapCommandEffect.GetTap(view) != null)
                        return () => TapCommandEffect.SendTap(view);
                    return null;
                default:
                    return null;
            }
        }

        static void SelectTab(TabbedPage tabs, Page tab)
        {
            if (tabs.CurrentPage != tab)
                tabs.CurrentPage = tab;
            else if (tabs is MainTabbedPage main)
                main.NotifyTabReselected();
        }

        static IEnumerable<Element> Visible(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is VisualElement visual && !visual.IsVisible)
                    continue;
                yield return child;
                foreach (var inner in Visible(child))
                    yield return inner;
            }
        }
    }
}
