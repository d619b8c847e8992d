/*
 * Builds a fixed-size dialog in code, centred on its parent, showing three lines of text that end
 * in the executing assembly's version, plus one OK button.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace Minerex.West.Welvolia.BriefToolsII.AdminTool
{
    /// <summary>
    /// Help / About: the program's name and version.
    /// </summary>
    public class About : Form
    {
        public About()
        {
            Text = "About";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 110);
            var label = new Label
            {
                Text = "BriefTools Administration\nLocal Search Indexing Administration\nVersion " +
                       Assembly.GetExecutingAssembly().GetName().Version,
                Location = new Point(12, 12), Size = new Size(296, 54)
            };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(233, 75) };
            Controls.AddRange(new Control[] { label, ok });
            // Enter and Esc both press OK, whose DialogResult closes a modal dialog with OK.
            AcceptButton = CancelButton = ok;
        }
    }
}
