// Stand-in of the phone (the console host that runs the app headless): the dialog layer over the app's pages.
// Open dialogs (the first one is shown and answered), the loading indicator and the toasts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace DalriRa.Host
{
    sealed class Dialogs
    {
        readonly List<Dialog> open = new List<Dialog>();
        readonly List<string> toasts = new List<string>();
        readonly Action<string> print;

        public Dialogs(Action<string> print) => this.print = print;

        /// <summary>The loading indicator's title while it is shown.</summary>
        public string Loading { get; set; }

        public string Current
        {
            get { lock (open) return open.FirstOrDefault()?.Text; }
        }

        public IReadOnlyList<string> Toasts
        {
            get { lock (toasts) return toasts.ToList(); }
        }

        /// <summary>Opens a dialog; parse turns an input line into (is it an answer, the result).</summary>
        public Task<T> Show<T>(string title, string message, IReadOnlyList<string> choices, string field, Func<string, (bool Ok, T Result)> parse)
        {
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            var dialog = new Dialog(title, message, choices, field, line =>
            {
                var (ok, result) = parse(line);
                if (ok)
                    done.TrySetResult(result);
                return ok;
            });
            lock (open)
                open.Add(dialog);
            return done.Task;
        }

        /// <summary>Answers the open dialog; false when the line is no answer to it (it stays open).</summary>
        public bool Answer(string line)
        {
            Dialog dialog;
            lock (open)
                dialog = open.FirstOrDefault() ?? throw new InvalidOperationException("Açık bir pencere yok.");
            if (!dialog.Answer(line))
                return false;
            lock (open)
                open.Remove(dialog);
            return true;
        }

        public void Toast(string message)
        {
            lock (toasts)
                toasts.Add(message);
            print("» " + message);
        }
    }
}
