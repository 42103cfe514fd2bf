// Stand-in of the phone (the console host that runs the app headless): one visible thing on the text screen.
using Xamarin.Forms;

namespace DalriRa.Host
{
    sealed class ScreenItem
    {
        public ScreenItem(Element element, string text, string line, object row, object target = null)
        {
            Element = element;
            Text = text;
            Line = line;
            Row = row;
            Target = target;
        }

        /// <summary>The element showing it.</summary>
        public Element Element { get; }

        /// <summary>The text a tap finds it by (null: not found by text).</summary>
        public string Text { get; }

        /// <summary>How it prints (null: printed elsewhere, as the tab bar).</summary>
        public string Line { get; }

        /// <summary>The list row it is in, if any: the items of one row print on one line.</summary>
        public object Row { get; }

        /// <summary>A map pin or a tab page it stands for.</summary>
        public object Target { get; }
    }
}
