// Stand-in of Prism.Forms, written for this app's headless host: Prism.AppModel.IApplicationLifecycleAware,
// called on the shown page and its view model when the application sleeps or resumes.
namespace Prism.AppModel
{
    public interface IApplicationLifecycleAware
    {
        void OnResume();

        void OnSleep();
    }
}
