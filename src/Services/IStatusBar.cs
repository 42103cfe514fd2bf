namespace DalriRa.Services
{
    /// <summary>
    /// The device's status bar; the platform project implements it.
    /// </summary>
    public interface IStatusBar
    {
        void HideStatusBar();

        void ShowStatusBar();
    }
}
