// Stand-in for the maker's framework password prompt (Minerex.West.Welvolia.Forms.PasswordDlg): a plain dialog.
using System.Windows.Forms;

namespace Minerex.West.Welvolia.Forms
{
    public class PasswordDlg : Form
    {
        private readonly TextBox _password = new TextBox { UseSystemPasswordChar = true, Left = 12, Top = 12, Width = 220 };

        public PasswordDlg()
        {
            Text = "Password";
            ClientSize = new System.Drawing.Size(244, 76);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Left = 76, Top = 42 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Left = 157, Top = 42 };
            Controls.AddRange(new Control[] { _password, ok, cancel });
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Password() { return _password.Text; }
    }
}
