// Stand-in of the phone (the console host that runs the app headless): XF.Material's dialog, shown on the text
// screen; the answer is the chosen action's index, -1 when dismissed.
using System.Collections.Generic;
using System.Threading.Tasks;
using XF.Material.Forms.UI.Dialogs;

namespace DalriRa.Host
{
    sealed class MaterialDialogStandIn : IMaterialDialog
    {
        readonly Dialogs dialogs;

        public MaterialDialogStandIn(Dialogs dialogs) => this.dialogs = dialogs;

        public Task<int> SelectActionAsync(string title, IList<string> actions)
        {
            var choices = new List<string>(actions ?? new string[0]);
            return dialogs.Show(title, null, choices, null, line =>
            {
                var choice = Dialog.Choice(line, choices);
                if (choice >= 0)
                    return (true, choice);
                return Dialog.IsCancel(line) ? (true, -1) : (false, -1);
            });
        }
    }
}
