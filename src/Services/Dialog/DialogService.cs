/*
 * Forwards every dialog call to UserDialogs.Instance, the Acr.UserDialogs singleton, and returns
 * its task unchanged, so callers await the user's answer from the library itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DalriRa.Enums;

namespace DalriRa.Services.Dialog
{
    /// <summary>
    /// The app's dialogs, shown through the platform's user dialogs.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task ShowAlertAsync(string message, string title, string buttonLabel)
            => UserDialogs.Instance.AlertAsync(message, title, buttonLabel);

        public Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText, CancellationToken? cancelToken = null)
            => UserDialogs.Instance.ConfirmAsync(message, title, okText, cancelText, cancelToken);

        /// <summary>
        /// Passes null for the library's cancellation token, which comes before the buttons array
        /// in its signature, so this sheet cannot be cancelled by token.
        /// </summary>
        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons)
            => UserDialogs.Instance.ActionSheetAsync(title, cancel, destructive, null, buttons);

        public Task<PromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder, InputType inputType = InputType.Default)
            => UserDialogs.Instance.PromptAsync(message, title, okText, cancelText, placeholder, inputType);

        /// <summary>
        /// The overlay stays up until HideLoading is called.
        /// </summary>
        public void ShowLoading(string message) => UserDialogs.Instance.ShowLoading(message);

        public void HideLoading() => UserDialogs.Instance.HideLoading();

        /// <summary>
        /// The milliseconds become a TimeSpan, so 3000 gives a three-second toast. The IDisposable
        /// that Toast returns is dropped, so the toast cannot be dismissed early from here.
        /// </summary>
        public void ShowNotification(ToastNotificationType type, string message, int milliseconds = 3000)
            => UserDialogs.Instance.Toast(message, TimeSpan.FromMilliseconds(milliseconds));
    }
}
