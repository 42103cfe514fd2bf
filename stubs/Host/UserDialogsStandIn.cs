// Stand-in of the phone (the console host that runs the app headless): Acr.UserDialogs' platform part, shown on
// the text screen (alert, confirm, action sheet, prompt, loading, toast).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace DalriRa.Host
{
    sealed class UserDialogsStandIn : IUserDialogs
    {
        readonly Dialogs dialogs;

        public UserDialogsStandIn(Dialogs dialogs) => this.dialogs = dialogs;

        /// <summary>
        /// In this stub cancelToken is never used, while Acr.UserDialogs dismisses the dialog when
        /// the token is cancelled.
        /// </summary>
        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null)
            => dialogs.Show(title, message, new[] { okText ?? "Tamam" }, null, line => (true, true));

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null)
        {
            var choices = new[] { okText ?? "Tamam", cancelText ?? "İptal" };
            return dialogs.Show(title, message, choices, null, line =>
            {
                var choice = Dialog.Choice(line, choices);
                if (choice == 0 || (choice < 0 && Dialog.IsYes(line)))
                    return (true, true);
                if (choice == 1 || (choice < 0 && (Dialog.IsNo(line) || Dialog.IsCancel(line))))
                    return (true, false);
                return (false, false);
            });
        }

        public Task<string> ActionSheetAsync(string title, string cancel, string destructive, CancellationToken? cancelToken = null, params string[] buttons)
        {
            var choices = (buttons ?? Array.Empty<string>()).Concat(new[] { destructive, cancel }).Where(b => b != null).ToList();
            return dialogs.Show(title, null, choices, null, line =>
            {
                var choice = Dialog.Choice(line, choices);
                if (choice >= 0)
                    return (true, choices[choice]);
                return Dialog.IsCancel(line) ? (true, cancel) : (false, null);
            });
        }

        public Task<PromptResult> PromptAsync(string message, string title = null, string okText = null, string cancelText = null, string placeholder = "", InputType inputType = InputType.Default, CancellationToken? cancelToken = null)
            => dialogs.Show(title, message, Array.Empty<string>(), placeholder ?? string.Empty,
                line => (true, Dialog.IsCancel(line) ? new PromptResult(false, string.Empty) : new PromptResult(true, line)));

        public void ShowLoading(string title = null, MaskType? maskType = null) => dialogs.Loading = title ?? "Yükleniyor...";

        public void HideLoading() => dialogs.Loading = null;

        /// <summary>
        /// Here dismissTimer is ignored, and disposing the returned object leaves the toast as it
        /// is, while the IDisposable from Acr.UserDialogs dismisses the toast.
        /// </summary>
        public IDisposable Toast(string message, TimeSpan? dismissTimer = null)
        {
            dialogs.Toast(message);
            return new CancellationTokenSource();
        }
    }
}
