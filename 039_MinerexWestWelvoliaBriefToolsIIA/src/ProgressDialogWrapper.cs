using System.Drawing;
using System.Windows.Forms;

namespace Minerex.West.Welvolia.BriefToolsII.AdminTool
{
    /// <summary>
    /// A modeless progress window: title, two description lines, an optional marquee bar and a
    /// cancel button caption, shown over its owner while a long call runs.
    /// </summary>
    public class ProgressDialogWrapper : Form
    {
        public enum ProgressAnimation { FlyingPapers }

        private readonly Label lblLine1 = new Label { Location = new Point(12, 12), Size = new Size(376, 18) };
        private readonly Label lblLine2 = new Label { Location = new Point(12, 34), Size = new Size(376, 18) };
        private readonly System.Windows.Forms.ProgressBar pbProgress = new System.Windows.Forms.ProgressBar
            { Style = ProgressBarStyle.Marquee, Location = new Point(12, 58), Size = new Size(376, 16) };
        /// <summary>
        /// Nothing in this class enables the button or handles its click, so the caption is only
        /// displayed.
        /// </summary>
        private readonly Button btnCancel = new Button { Location = new Point(300, 84), Size = new Size(88, 24), Enabled = false };

        public ProgressDialogWrapper()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            // Without a control box the user cannot close the window from its title bar; the
            // caller has to close it.
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(400, 118);
            Controls.AddRange(new Control[] { lblLine1, lblLine2, pbProgress, btnCancel });
        }

        public string Title { get => Text; set => Text = value; }
        /// <summary>
        /// Reading gives false while the form is not shown, even after it was set to true, because
        /// Control.Visible also reflects the parent.
        /// </summary>
        public bool ProgressBar { get => pbProgress.Visible; set => pbProgress.Visible = value; }
        public string DescriptionLine1 { get => lblLine1.Text; set => lblLine1.Text = value; }
        public string DescriptionLine2 { get => lblLine2.Text; set => lblLine2.Text = value; }
        public string CancelButtonCaption { get => btnCancel.Text; set => btnCancel.Text = value; }
        public ProgressAnimation Animation { get; set; }
    }
}
