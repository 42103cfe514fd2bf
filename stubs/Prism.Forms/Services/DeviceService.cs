// Stand-in of Prism.Forms, written for this app's headless host: Prism.Services.IDeviceService over Xamarin.Forms.Device.
using System;
using Xamarin.Forms;

namespace Prism.Services
{
    public interface IDeviceService
    {
        string RuntimePlatform { get; }

        void BeginInvokeOnMainThread(Action action);
    }

    public class DeviceService : IDeviceService
    {
        public string RuntimePlatform => Device.RuntimePlatform;

        public void BeginInvokeOnMainThread(Action action) => Device.BeginInvokeOnMainThread(action);
    }
}
