// Stand-in for the maker's framework host integration (Minerex.West.Welvolia.Integration): the progress meter the
// framework hands to long operations (a small Windows Forms dialog) and the editor host's open documents.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Minerex.West.Welvolia.Integration
{
    public interface ProgressMeter
    {
        int MaxSize { get; set; }
        int Value { get; set; }
        void SetText(string text);
        string GetText();
        void PerformStep();
        bool Cancelled();
        void DoEvents();
    }

    public class ProgressDlg : Form
    {
        internal readonly System.Windows.Forms.ProgressBar Bar = new System.Windows.Forms.ProgressBar { Left = 12, Top = 48, Width = 300, Step = 1 };
        internal readonly Label Label = new Label { Left = 12, Top = 8, Width = 300, Height = 36 };
        internal bool CancelPressed;

        public ProgressDlg()
        {
            Text = "Progress";
            ClientSize = new System.Drawing.Size(324, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            var cancel = new Button { Text = "Cancel", Left = 237, Top = 78 };
            cancel.Click += delegate { CancelPressed = true; };
            Controls.AddRange(new Control[] { Label, Bar, cancel });
        }
    }

    /// <summary>The progress meter over a ProgressDlg, shown from the first text until the bar is full.</summary>
    public class ProgressBar : ProgressMeter
    {
        private readonly ProgressDlg _dlg;

        public ProgressBar(ProgressDlg dlg) { _dlg = dlg; }

        public int MaxSize { get { return _dlg.Bar.Maximum; } set { _dlg.Bar.Maximum = value; } }
        public int Value { get { return _dlg.Bar.Value; } set { _dlg.Bar.Value = value; } }

        public void SetText(string text)
        {
            _dlg.Label.Text = text;
            if (!_dlg.Visible) _dlg.Show();
        }

        public string GetText() { return _dlg.Label.Text; }

        public void PerformStep()
        {
            _dlg.Bar.PerformStep();
            if (_dlg.Bar.Value >= _dlg.Bar.Maximum) _dlg.Hide();
        }

        public bool Cancelled() { return _dlg.CancelPressed; }

        public void DoEvents() { Application.DoEvents(); }
    }

    public class Document
    {
        public string FullName { get; set; }
    }

    public class Host
    {
        public List<Document> Documents { get; } = new List<Document>();
    }
}
