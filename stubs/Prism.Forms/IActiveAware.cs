// Stand-in of Prism.Forms, written for this app's headless host: Prism.IActiveAware, set on tab view models
// when their TabbedPage's current page changes.
using System;

namespace Prism
{
    public interface IActiveAware
    {
        bool IsActive { get; set; }

        event EventHandler IsActiveChanged;
    }
}
