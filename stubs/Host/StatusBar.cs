// Stand-in of the phone (the console host that runs the app headless): the status bar, only remembered.
using DalriRa.Services;

namespace DalriRa.Host
{
    sealed class StatusBar : IStatusBar
    {
        public bool Hidden { get; private set; }

        public void HideStatusBar() => Hidden = true;

        public void ShowStatusBar() => Hidden = false;
    }
}
