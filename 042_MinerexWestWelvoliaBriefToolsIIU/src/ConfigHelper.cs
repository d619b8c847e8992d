/*
 * Shows a modal password dialog and returns the entered text; Config calls it through the
 * interface, so another source can be supplied.
 */
using System.Windows.Forms;
using Minerex.West.Welvolia.Forms;

namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
    public interface IConfigHelper
    {
        string PromptForPassword();
    }

    public class ConfigHelper : IConfigHelper 
    {
        public string PromptForPassword()
        {
            PasswordDlg passwordDlg = new PasswordDlg();
            passwordDlg.ShowDialog();
            return passwordDlg.Password();
        }
    }
}
