// Stand-in of HtmlLabel.Forms.Plugin, written for this app's headless host.
// A Label whose Text is HTML: the text is kept as given and marked as HTML (TextType.Html).
using Xamarin.Forms;

namespace LabelHtml.Forms.Plugin.Abstractions
{
    public class HtmlLabel : Label
    {
        public HtmlLabel()
        {
            TextType = TextType.Html;
        }
    }
}
