using System.Drawing;
using System.Windows.Forms;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;

namespace Minerex.West.Welvolia.BriefToolsII.AdminTool
{
    /// <summary>
    /// Troubleshooting / Collection Properties: the collection's figures and its health
    /// ("average", "above average" or "high" number of issues).
    /// </summary>
    public class CollectionProperties : Form
    {
        private readonly ListView lvProperties = new ListView { View = View.Details, Dock = DockStyle.Fill, FullRowSelect = true };

        /// <summary>
        /// Must be set before the form loads. Load uses it without a null check.
        /// </summary>
        public IIndexCollection IndexCollection { get; set; }
        /// <summary>
        /// Shown as given in the Issues row; empty unless set.
        /// </summary>
        public string CollectionStatus { get; set; } = "";

        public CollectionProperties()
        {
            Text = "Collection Properties";
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(420, 300);
            lvProperties.Columns.Add("Property", 150);
            lvProperties.Columns.Add("Value", 250);
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            Controls.Add(lvProperties);
            Controls.Add(ok);
            AcceptButton = CancelButton = ok;
            // Rows are built on Load, so properties set after construction but before showing are
            // the ones shown.
            Load += delegate
            {
                var c = IndexCollection;
                Add("Name", c.Name);
                Add("Indexed by", c.Creator == null ? "" : c.Creator.Name);
                Add("Documents", c.DocumentCount.ToString());
                Add("New", c.NewCount.ToString());
                Add("Modified", c.ModifiedCount.ToString());
                Add("Deleted", c.DeletedCount.ToString());
                Add("Errors", c.ErrorCount.ToString());
                Add("Issues", CollectionStatus);
                Add("Last indexed", c.LastIndexDate.ToString());
                // For example, 1,572,864 bytes shows as "1,536 KB".
                Add("Size", string.Format("{0:#,##0} KB", c.CollectionSizeInBytes / 1024));
                Add("Included", c.Included ? "Yes" : "No");
                Add("Accessible", c.CanAccess ? "Yes" : "No");
            };
        }

        private void Add(string name, string value)
        {
            lvProperties.Items.Add(new ListViewItem(new[] { name, value }));
        }
    }
}
