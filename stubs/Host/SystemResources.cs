// Stand-in of the phone (the console host that runs the app headless): the platform's system styles (none).
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DalriRa.Host
{
    sealed class SystemResources : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
