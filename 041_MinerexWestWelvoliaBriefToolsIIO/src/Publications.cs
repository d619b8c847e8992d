using System;
using System.Windows.Forms;
using Minerex.West.Welvolia.BriefToolsII.Options.PubUtils;

namespace Minerex.West.Welvolia.BriefToolsII.Options
{
    /// <summary>
    /// Lists the publications (the user's marked with their image) with their abbreviations; adds user publications and
    /// user abbreviations, deletes them, and writes the user files on OK.
    /// </summary>
    public class Publications : Form
    {
        /// <summary>
        /// One image is kept per list item. With MultiSelect off, Selected is the only selected
        /// item.
        /// </summary>
        private readonly ListView _pubs = new ListView { Left = 12, Top = 12, Width = 420, Height = 220, View = View.Details, FullRowSelect = true, MultiSelect = false, HideSelection = false, SmallImageList = new ImageList() };
        private readonly ListBox _abbrevs = new ListBox { Left = 444, Top = 12, Width = 150, Height = 160 };
        private readonly TextBox _text = new TextBox { Left = 444, Top = 180, Width = 150 };

        public Publications()
        {
            Text = "Publications";
            ClientSize = new System.Drawing.Size(606, 300);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            _pubs.Columns.Add("Publication", 220);
            _pubs.Columns.Add("Abbreviation", 80);
            _pubs.Columns.Add("Type", 110);
            _pubs.SelectedIndexChanged += delegate { ShowAbbreviations(); };
            var addAbbrev = new Button { Text = "Add Abbreviation", Left = 444, Top = 206, Width = 150 };
            var delAbbrev = new Button { Text = "Delete Abbreviation", Left = 444, Top = 234, Width = 150 };
            var addPub = new Button { Text = "New Publication", Left = 12, Top = 240, Width = 120 };
            var delPub = new Button { Text = "Delete Publication", Left = 140, Top = 240, Width = 120 };
            var ok = new Button { Text = "OK", Left = 444, Top = 266, Width = 72, DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", Left = 522, Top = 266, Width = 72, DialogResult = DialogResult.Cancel };
            // Edit reports only the duplicate and format abbreviation exceptions; any other
            // exception propagates.
            addAbbrev.Click += delegate { Edit(pub => pub.AddUserAbbreviation(Abbreviation.Format(_text.Text))); };
            delAbbrev.Click += delegate { if (_abbrevs.SelectedItem != null) Edit(pub => pub.DeleteUserAbbreviation((string)_abbrevs.SelectedItem)); };
            addPub.Click += delegate { NewPublication(); };
            delPub.Click += delegate
            {
                var pub = Selected as UserPublication;
                // A new, unsaved publication is not deleted. Fill still drops it, because Fill
                // rebuilds the list only from PublicationsUtility.
                if (pub != null && !pub.IsNew) PublicationsUtility.Get().DeleteUserPublication(pub);
                Fill();
            };
            ok.Click += delegate
            {
                // Each listed publication commits before the publication and abbreviation
                // utilities do.
                foreach (ListViewItem item in _pubs.Items) ((Publication)item.Tag).CommitChanges();
                PublicationsUtility.Get().CommitChanges();
                AbbreviationsUtility.Get().CommitChanges();
            };
            Controls.AddRange(new Control[] { _pubs, _abbrevs, _text, addAbbrev, delAbbrev, addPub, delPub, ok, cancel });
            // No AcceptButton, so Enter in the text box does not press OK and close the form.
            CancelButton = cancel;
            Fill();
        }

        private Publication Selected
        {
            // Null when nothing is selected; Edit and ShowAbbreviations then do nothing.
            get { return _pubs.SelectedItems.Count == 0 ? null : (Publication)_pubs.SelectedItems[0].Tag; }
        }

        private void Fill()
        {
            _pubs.Items.Clear();
            // Images are cleared together with the items so that each item's image index stays
            // equal to its position.
            _pubs.SmallImageList.Images.Clear();
            foreach (Publication pub in PublicationsUtility.Get()) Add(pub);
        }

        private void Add(Publication pub)
        {
            // One image is added per publication, even when it repeats an earlier one. The item
            // takes the last index.
            _pubs.SmallImageList.Images.Add(pub.Image);
            var item = new ListViewItem(new[] { pub.CourtName, pub.DisplayName, pub.CategoryDescription }, _pubs.SmallImageList.Images.Count - 1) { Tag = pub };
            _pubs.Items.Add(item);
        }

        private void ShowAbbreviations()
        {
            _abbrevs.Items.Clear();
            if (Selected != null) foreach (Abbreviation a in Selected.Abbreviations) _abbrevs.Items.Add(a.Text);
        }

        private void Edit(Action<Publication> change)
        {
            if (Selected == null) return;
            try { change(Selected); }
            catch (DuplicateAbbreviationException) { MessageBox.Show("That abbreviation is already in use.", Text); }
            catch (AbbreviationFormatException) { MessageBox.Show("An abbreviation needs letters or digits.", Text); }
            // Refreshed even after a failed change, so the box shows the publication's current
            // abbreviations.
            ShowAbbreviations();
        }

        /// <summary>A new case law publication named by the text box (court name), its display name the same.</summary>
        private void NewPublication()
        {
            string name = _text.Text.Trim();
            // Empty or existing names are ignored without a message, and the text is left in the
            // box.
            if (name.Length == 0 || PublicationsUtility.Get().PublicationWithNameExists(name)) return;
            // The display name is cut to DISPLAY_NAME_SIZE characters. With a size of 10,
            // "Superior Court" becomes "Superior C".
            var pub = new UserPublication { CourtName = name, DisplayName = name.Length > UserPublication.DISPLAY_NAME_SIZE ? name.Substring(0, UserPublication.DISPLAY_NAME_SIZE) : name, Category = PubCategory.Caselaw, Jurisdiction = Jurisdiction.State };
            Add(pub);
            // Selecting the new item fires SelectedIndexChanged, which shows its abbreviations.
            _pubs.Items[_pubs.Items.Count - 1].Selected = true;
        }
    }
}
