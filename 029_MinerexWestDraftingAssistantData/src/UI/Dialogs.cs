/*
 * Builds the façade's modal dialogs on one base form that stacks a message label, any input
 * controls and the buttons top to bottom in a panel, each button carrying the DialogResult that
 * ShowDialog returns when it is clicked. Dialogs that collect input either write it on click, as
 * the licence dialog does into the preference store, or keep it in fields and properties the
 * caller reads after the dialog closes.
 */
using System.Windows.Forms;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.DraftingAssistant.DataAccess.UI
{
    // The dialogs the façade shows, in their plainest form: a message, the fields their callers read, and buttons
    // giving the DialogResult.
    public class DialogForm : Form
    {
        /// <summary>
        /// Controls appear in the order added: the message first, then whatever a subclass
        /// constructor adds, then its buttons.
        /// </summary>
        protected readonly FlowLayoutPanel Panel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoSize = true };

        protected DialogForm(string title, string message)
        {
            Text = title;
            // GrowAndShrink lets the form fit its panel, so no dialog needs to set a size.
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(Panel);
            Panel.Controls.Add(new Label { Text = message, AutoSize = true });
        }

        protected Button AddButton(string text, DialogResult result)
        {
            var button = new Button { Text = text, DialogResult = result };
            Panel.Controls.Add(button);
            // Enter presses the OK or Yes button and Esc the Cancel one; if several buttons
            // qualify, the last one added wins.
            if (result == DialogResult.OK || result == DialogResult.Yes) AcceptButton = button;
            if (result == DialogResult.Cancel) CancelButton = button;
            return button;
        }
    }

    /// <summary>Asks for the licence key; OK stores it for the activation that follows.</summary>
    public class License : DialogForm, IDialog
    {
        private readonly TextBox _key = new TextBox { Width = 300 };

        public License() : base("License Activation", "Enter your license key:")
        {
            Panel.Controls.Add(_key);
            // The Click handler runs before ShowDialog returns, so the trimmed key is already
            // stored when the caller sees OK; Cancel leaves the stored key unchanged.
            AddButton("OK", DialogResult.OK).Click += (s, e) => new Config().LicenseKey = _key.Text.Trim();
            AddButton("Cancel", DialogResult.Cancel);
        }
    }

    /// <summary>Open a document type the host can't edit in its native application?</summary>
    public class NativeApp : DialogForm
    {
        private readonly CheckBox _dontAsk = new CheckBox { Text = "Don't ask me again", AutoSize = true };
        public bool _dontAskFlag;
        /// <summary>
        /// Stays CANCEL when the window is closed without Yes or No, and _dontAskFlag then stays
        /// false.
        /// </summary>
        public NativeAppChoice _nativeAppChoice = NativeAppChoice.CANCEL;

        public NativeApp() : base("Drafting Assistant", "Open this document in its native application?")
        {
            Panel.Controls.Add(_dontAsk);
            AddButton("Yes", DialogResult.Yes).Click += (s, e) => Choose(NativeAppChoice.YES);
            // No Cancel button is added, so Esc does not close this dialog.
            AddButton("No", DialogResult.No).Click += (s, e) => Choose(NativeAppChoice.NO);
        }

        private void Choose(NativeAppChoice choice)
        {
            _nativeAppChoice = choice;
            _dontAskFlag = _dontAsk.Checked;
        }
    }

    public class RoutingPage : DialogForm
    {
        public RoutingPage(string path) : base("Drafting Assistant", "Open " + path + "?")
        {
            AddButton("OK", DialogResult.OK);
            AddButton("Cancel", DialogResult.Cancel);
        }
    }

    public class FileReplace : DialogForm
    {
        public FileReplace(string sourcePath, string targetID) : base("Replace File", "A document named like " + sourcePath + " is already there. Replace it?")
        {
            AddButton("Yes", DialogResult.Yes);
            AddButton("No", DialogResult.No);
            // Yes is the accept button and Cancel the escape one, so the caller has to tell No
            // apart from Cancel by the returned result.
            AddButton("Cancel", DialogResult.Cancel);
        }
    }

    public class FolderReplace : DialogForm
    {
        public FolderReplace(string sourcePath) : base("Replace Folder", "A folder named like " + sourcePath + " is already there. Replace it?")
        {
            AddButton("Yes", DialogResult.Yes);
            AddButton("No", DialogResult.No);
            AddButton("Cancel", DialogResult.Cancel);
        }
    }

    public class ImportOptions : DialogForm
    {
        private ImportOptions() : base("Import Options", "Import the selected documents?")
        {
            AddButton("OK", DialogResult.OK);
            AddButton("Cancel", DialogResult.Cancel);
        }

        public static ImportOptions Create() { return new ImportOptions(); }
    }

    public class Preferences : DialogForm
    {
        private Preferences() : base("Preferences", "Drafting Assistant preferences")
        {
            AddButton("OK", DialogResult.OK);
            AddButton("Cancel", DialogResult.Cancel);
        }

        public static Preferences Create() { return new Preferences(); }
    }

    public class Properties : DialogForm
    {
        private Properties() : base("Properties", "Document properties")
        {
            // Properties has only OK, which is also its accept button; there is no cancel button
            // for Esc to press.
            AddButton("OK", DialogResult.OK);
        }

        public static Properties Create() { return new Properties(); }
    }

    public class SaveToDA : DialogForm
    {
        private SaveToDA(string functionType) : base("Save to Drafting Assistant", functionType)
        {
            AddButton("Save", DialogResult.OK);
            AddButton("Cancel", DialogResult.Cancel);
        }

        public static SaveToDA Create(string functionType) { return new SaveToDA(functionType); }
    }

    public class ImportUtility : DialogForm
    {
        public ImportUtility(ServiceLocator locator, string functionType) : base("Import Utility", functionType)
        {
            AddButton("Import", DialogResult.OK);
            AddButton("Cancel", DialogResult.Cancel);
        }
    }

    /// <summary>OnePass sign-in: user name and password.</summary>
    public class OnePassDialog : DialogForm
    {
        private readonly TextBox _user = new TextBox { Width = 250 };
        /// <summary>
        /// UseSystemPasswordChar masks what is typed with the system's password character.
        /// </summary>
        private readonly TextBox _password = new TextBox { Width = 250, UseSystemPasswordChar = true };

        public OnePassDialog(string message) : base("OnePass", message)
        {
            Panel.Controls.Add(_user);
            Panel.Controls.Add(_password);
            AddButton("Sign On", DialogResult.OK);
            AddButton("Cancel", DialogResult.Cancel);
        }

        public string UserName { get { return _user.Text.Trim(); } }
        /// <summary>
        /// The user name is trimmed but the password is returned exactly as typed, so leading or
        /// trailing spaces in it are kept.
        /// </summary>
        public string Password { get { return _password.Text; } }
    }
}
