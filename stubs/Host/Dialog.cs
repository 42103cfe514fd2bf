// Stand-in of the phone (the console host that runs the app headless): one open dialog as the screen shows it
// (title, message, numbered choices or a text field), answered by the next input line.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DalriRa.Host
{
    sealed class Dialog
    {
        static readonly string[] Yes = { "e", "evet", "y", "yes" };
        static readonly string[] No = { "h", "hayır", "hayir", "n", "no" };

        readonly Func<string, bool> answer;

        public Dialog(string title, string message, IReadOnlyList<string> choices, string field, Func<string, bool> answer)
        {
            Choices = choices ?? Array.Empty<string>();
            this.answer = answer;
            var text = new StringBuilder();
            if (!string.IsNullOrWhiteSpace(title))
                text.AppendLine("┌ " + title);
            else
                text.AppendLine("┌");
            if (!string.IsNullOrWhiteSpace(message))
                text.AppendLine("│ " + message.Replace("\n", "\n│ "));
            for (var i = 0; i < Choices.Count; i++)
                text.AppendLine($"│ {i + 1}. {Choices[i]}");
            if (field != null)
                text.AppendLine($"│ [{field}: ]");
            text.Append(field != null ? "└ (yazın; boş satır ya da iptal: vazgeç)" : "└ (numara ya da metin)");
            Text = text.ToString();
        }

        public IReadOnlyList<string> Choices { get; }

        public string Text { get; }

        /// <summary>False when the line is no answer to this dialog.</summary>
        public bool Answer(string line) => answer(line ?? string.Empty);

        /// <summary>The chosen index: the choice's number or its text; -1 for neither.</summary>
        public static int Choice(string line, IReadOnlyList<string> choices)
        {
            line = line.Trim();
            if (int.TryParse(line, out var number) && number >= 1 && number <= choices.Count)
                return number - 1;
            for (var i = 0; i < choices.Count; i++)
            {
                if (string.Equals(choices[i]?.Trim(), line, StringComparison.CurrentCultureIgnoreCase))
                    return i;
            }
            return -1;
        }

        public static bool IsCancel(string line) => line.Trim().Length == 0 || string.Equals(line.Trim(), "iptal", StringComparison.CurrentCultureIgnoreCase);

        public static bool IsYes(string line) => Yes.Contains(line.Trim().ToLowerInvariant());

        public static bool IsNo(string line) => No.Contains(line.Trim().ToLowerInvariant());
    }
}
