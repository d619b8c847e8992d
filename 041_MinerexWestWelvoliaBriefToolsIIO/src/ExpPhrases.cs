using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.Options
{
    /// <summary>Edits the user's explanatory phrases (uexpphr.dat in the data folder, one phrase a line).</summary>
    public class ExpPhrases : Form
    {
        /// <summary>
        /// The path is built once, when the form is created.
        /// </summary>
        private readonly string _file = new Config().DataFilePath + @"\uexpphr.dat";
        private readonly ListBox _phrases = new ListBox { Left = 12, Top = 12, Width = 260, Height = 160 };
        private readonly TextBox _phrase = new TextBox { Left = 12, Top = 180, Width = 180 };

        public ExpPhrases()
        {
            Text = "Explanatory Phrases";
            ClientSize = new System.Drawing.Size(370, 250);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            if (File.Exists(_file))
                _phrases.Items.AddRange(File.ReadAllLines(_file).Where(l => l.Length > 0).ToArray());
            var add = new Button { Text = "Add", Left = 200, Top = 178, Width = 72 };
            var remove = new Button { Text = "Remove", Left = 284, Top = 12, Width = 74 };
            var ok = new Button { Text = "OK", Left = 200, Top = 215, Width = 72, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Left = 284, Top = 215, Width = 74, DialogResult = DialogResult.Cancel };
            add.Click += delegate
            {
                string phrase = _phrase.Text.Trim();
                // The text is trimmed. Empty text and exact, case-sensitive duplicates are
                // ignored.
                if (phrase.Length > 0 && !_phrases.Items.Contains(phrase)) _phrases.Items.Add(phrase);
                _phrase.Clear();
            };
            remove.Click += delegate { if (_phrases.SelectedItem != null) _phrases.Items.Remove(_phrases.SelectedItem); };
            // The file is rewritten whole, and only on OK; Cancel discards every edit. A missing
            // data folder makes the write throw.
            ok.Click += delegate { File.WriteAllLines(_file, _phrases.Items.Cast<string>().ToArray()); };
            Controls.AddRange(new Control[] { _phrases, _phrase, add, remove, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }
}
