/*
 * Resource dictionary whose entries come from its XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.StateSquid;

namespace DalriRa.Theming
{
	public partial class ElementStyling : ResourceDictionary
	{
		public ElementStyling()
		{
			// Fills this dictionary from that markup.
			InitializeComponent();
		}
	}
}
