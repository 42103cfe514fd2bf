// Stand-in of XF.Material, written for this app's headless host.
// The dialog itself is platform UI: the platform (the console host) sets MaterialDialog.Instance.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace XF.Material.Forms.UI.Dialogs
{
    public interface IMaterialDialog
    {
        // Shows the actions; returns the chosen index, or -1 when the dialog is dismissed.
        Task<int> SelectActionAsync(string title, IList<string> actions);
    }

    public static class MaterialDialog
    {
        static IMaterialDialog instance;

        public static IMaterialDialog Instance
        {
            get => instance ?? throw new InvalidOperationException("No platform dialog: set MaterialDialog.Instance first.");
            set => instance = value;
        }
    }
}
