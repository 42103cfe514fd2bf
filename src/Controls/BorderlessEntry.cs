/*
 * An Entry subclass that adds no members of its own.
 */
using Xamarin.Forms;

namespace DalriRa.Controls
{
    public class BorderlessEntry : Entry
    {
    }
}
