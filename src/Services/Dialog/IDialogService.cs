/*
 * The dialog contract view models depend on: awaited alert, confirm, action sheet and prompt, a
 * loading overlay shown and hidden by separate calls, and a timed toast. Prompt results and input
 * types come from Acr.UserDialogs and the toast type from the app's enums; a toast lasts 3000
 * milliseconds unless told otherwise.
 */
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DalriRa.Enums;

namespace DalriRa.Services.Dialog
{
    public interface IDialogService
    {
        Task ShowAlertAsync(string message, string title, string buttonLabel);

        Task<bool> ConfirmAsync(string message, string title, string okText, string cancelText, CancellationToken? cancelToken = null);

        Task<string> ActionSheetAsync(string title, string cancel, string destructive, params string[] buttons);

        Task<PromptResult> PromptAsync(string message, string title, string okText, string cancelText, string placeholder, InputType inputType = InputType.Default);

        void ShowLoading(string message);

        void HideLoading();

        void ShowNotification(ToastNotificationType type, string message, int milliseconds = 3000);
    }
}
