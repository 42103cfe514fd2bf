// Stand-in of the phone (the console host that runs the app headless): reads what the shown page displays, in
// tree order, skipping what is invisible, and prints it as text: the title, the tab bar, then labels, buttons,
// entries, check boxes, list rows (built from the list's templates), map pins and web addresses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using DalriRa.Controls;
using Sharpnado.Presentation.Forms.CustomViews.Tabs;
using Sharpnado.Presentation.Forms.Effects;
using Sharpnado.Presentation.Forms.RenderedViews;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace DalriRa.Host
{
    sealed class ScreenReader
    {
        static readonly CultureInfo Turkish = new CultureInfo("tr-TR");

        public ScreenReader(IReadOnlyList<Page> shown)
        {
            Shown = shown;
            Page = shown.LastOrDefault();
            Tabs = shown.OfType<TabbedPage>().LastOrDefault();
            if (Page != null)
                Walk(Page, null);
            if (Tabs != null)
            {
                foreach (var tab in Tabs.Children)
                    Items.Add(new ScreenItem(Tabs, TabTitle(tab), null, null, tab));
            }
        }

        /// <summary>The shown pages, from the top (MainPage or the top modal) down to the leaf.</summary>
        public IReadOnlyList<Page> Shown { get; }

        public Page Page { get; }

        public TabbedPage Tabs { get; }

        public List<ScreenItem> Items { get; } = new List<ScreenItem>();

        /// <summary>The list rows on screen: a cell, its list and its index.</summary>
        public Dictionary<Cell, (ListView List, int Index)> Rows { get; } = new Dictionary<Cell, (ListView, int)>();

        public string Text()
        {
            var text = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(Page?.Title))
                text.AppendLine(Page.Title);
            if (Tabs != null)
                text.AppendLine(string.Join(" ", Tabs.Children.Select(t => t == Tabs.CurrentPage ? $"[{TabTitle(t)}]" : TabTitle(t))));
            object row = null;
            var line = new StringBuilder();
            foreach (var item in Items.Where(i => i.Line != null))
            {
                if (line.Length > 0 && (item.Row == null || item.Row != row))
                {
                    text.AppendLine(line.ToString());
                    line.Clear();
                }
                if (line.Length > 0)
                    line.Append(" | ");
                else if (item.Row != null)
                    line.Append("- ");
                line.Append(item.Line);
                row = item.Row;
            }
            if (line.Length > 0)
                text.AppendLine(line.ToString());
            return text.ToString();
        }

        static string TabTitle(Page tab)
        {
            for (var page = tab; page != null; page = (page as IPageContainer<Page>)?.CurrentPage)
            {
                if (!string.IsNullOrWhiteSpace(page.Title))
                    return page.Title;
            }
            return "?";
        }

        void Add(Element element, string text, string line, object row, object target = null)
            => Items.Add(new ScreenItem(element, text, line, row, target));

        void Walk(Element element, object row)
        {
            if (element is VisualElement visual && !visual.IsVisible)
                return;
            switch (element)
            {
                case Label label:
                    var labelText = Icon(LabelText(label));
                    if (labelText.Length > 0)
                        Add(label, labelText, labelText, row);
                    return;
                case Button button:
                    var buttonText = Clean(Transform(button.Text, button.TextTransform));
                    if (buttonText.Length == 0)
                        buttonText = button.ImageSource is FontImageSource glyph ? glyph.Glyph : (button.ImageSource as FileImageSource)?.File;
                    buttonText = Icon(buttonText);
                    if (!string.IsNullOrEmpty(buttonText))
                        Add(button, buttonText, $"< {buttonText} >", row);
                    return;
                case InputView input:
                    var placeholder = (input as Entry)?.Placeholder ?? (input as Editor)?.Placeholder ?? string.Empty;
                    var value = input.Text ?? string.Empty;
                    if (input is Entry entry && entry.IsPassword)
                        value = new string('•', value.Length);
                    Add(input, null, $"[{placeholder}: {value}]" + Name(input), row);
                    return;
                case CheckBox checkBox:
                    Add(checkBox, checkBox.StyleId, (checkBox.IsChecked ? "[x]" : "[ ]") + Name(checkBox), row);
                    return;
                case ListView list:
                    WalkList(list, row);
                    return;
                case Map map:
                    Add(map, "map", "[harita]", row);
                    foreach (var pin in map.Pins.Where(p => p.IsVisible))
                    {
                        var address = string.IsNullOrWhiteSpace(pin.Address) ? string.Empty : " - " + Clean(pin.Address);
                        Add(map, Clean(pin.Label), (pin == map.SelectedPin ? "[pin*] " : "[pin] ") + Clean(pin.Label) + address, row, pin);
                    }
                    return;
                case HybridWebView hybrid:
                    Add(hybrid, hybrid.Uri, $"[web: {hybrid.Uri}]", row);
                    return;
                case WebView web:
                    var url = (web.Source as UrlWebViewSource)?.Url ?? (web.Source is HtmlWebViewSource ? "html" : string.Empty);
                    Add(web, url, $"[web: {url}]", row);
                    return;
                case Image image:
                    if (image.GestureRecognizers.Count > 0 || TapCommandEffect.GetTap(image) != null)
                        Add(image, "[resim]", "[resim]", row);
                    return;
                case UnderlinedTabItem tab:
                    Add(tab, tab.Label, tab.IsSelected ? $"[{tab.Label}]" : tab.Label, row);
                    return;
                case HorizontalListView horizontal:
                    foreach (var child in horizontal.Children)
                        Walk(child, child);
                    return;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Walk(child, row);
        }

        void WalkList(ListView list, object row)
        {
            var controller = (IListViewController)list;
            if (controller.HeaderElement != null)
                Walk(controller.HeaderElement, row);
            var cells = list.TemplatedItems;
            for (var i = 0; i < cells.Count; i++)
            {
                Cell cell;
                try
                {
                    cell = cells[i];
                }
                catch (Exception e)
                {
                    // The row's template threw: on a phone the app would stop here.
                    Add(list, null, $"!! {e.GetBaseException().GetType().Name}: {e.GetBaseException().Message}", null);
                    continue;
                }
                Rows[cell] = (list, i);
                switch (cell)
                {
                    case ViewCell viewCell when viewCell.View != null:
                        Walk(viewCell.View, cell);
                        break;
                    case TextCell textCell:
                        Add(textCell, Clean(textCell.Text), Clean(textCell.Text), cell);
                        if (!string.IsNullOrWhiteSpace(textCell.Detail))
                            Add(textCell, Clean(textCell.Detail), Clean(textCell.Detail), cell);
                        break;
                }
            }
            if (controller.FooterElement != null)
                Walk(controller.FooterElement, row);
        }

        /// <summary>An icon font's glyph (private-use characters only) shows as [ikon F009A], and is tapped by that.</summary>
        public static string Icon(string text)
        {
            if (string.IsNullOrEmpty(text) || !text.EnumerateRunes().All(r => Rune.GetUnicodeCategory(r) == UnicodeCategory.PrivateUse))
                return text;
            return "[ikon " + string.Join(" ", text.EnumerateRunes().Select(r => r.Value.ToString("X4"))) + "]";
        }

        static string Name(Element element) => string.IsNullOrEmpty(element.StyleId) ? string.Empty : " #" + element.StyleId;

        static string LabelText(Label label)
        {
            var text = label.FormattedText != null
                ? string.Concat(label.FormattedText.Spans.Select(s => s.Text))
                : label.Text;
            // Html text is reduced to plain text, with each tag replaced by a space, whereas
            // Android renders the markup itself.
            if (label.TextType == TextType.Html && text != null)
                text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", " "));
            return Clean(Transform(text, label.TextTransform));
        }

        static string Transform(string text, TextTransform transform)
        {
            if (text == null)
                return string.Empty;
            if (transform == TextTransform.Uppercase)
                return text.ToUpper(Turkish);
            return transform == TextTransform.Lowercase ? text.ToLower(Turkish) : text;
        }

        static string Clean(string text) => text == null ? string.Empty : Regex.Replace(text, @"\s+", " ").Trim();
    }
}
