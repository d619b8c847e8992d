using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Minerex.West.Welvolia.BriefToolsII.AdminTool;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Xunit;

namespace BriefTools.Tests
{
    /// <summary>
    /// The admin tool's window (039) against the service stand-in. Its message boxes and dialogs
    /// are answered by a timer, which records their texts (message boxes) or type names (dialogs).
    /// </summary>
    public sealed class AdminToolTests : IDisposable
    {
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        private static readonly FieldInfo MessageText =
            typeof(MessageBox).GetNestedType("MessageBoxForm", BindingFlags.NonPublic).GetField("msgbox_text", Private);
        private readonly List<string> _shown = new List<string>();
        private readonly System.Windows.Forms.Timer _answerer = new System.Windows.Forms.Timer { Interval = 100 };
        private DialogResult _answer = DialogResult.OK;
        private BTAdmin _admin;

        static AdminToolTests()
        {
            Assert.NotNull(Service.Server);
            var config = new Config();
            config.Percent1 = 5;
            config.Percent2 = 10;
            config.EstimatedTime = 3;
            config.DaystoLog = 7;
        }

        public AdminToolTests()
        {
            _answerer.Tick += delegate
            {
                foreach(Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.DialogResult == DialogResult.None).ToList())
                {
                    bool message = form.GetType() == MessageText.DeclaringType;
                    _shown.Add(message ? (string)MessageText.GetValue(form) : form.GetType().Name);
                    form.DialogResult = message ? _answer : DialogResult.OK;
                }
            };
            _answerer.Start();
        }

        public void Dispose()
        {
            _answerer.Dispose();
            // Disposed, not closed: closing ends the process-wide index thread, as the program exits.
            _admin?.Dispose();
        }

        private void Until(Func<bool> done)
        {
            for(int i = 0; i < 600 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
            Assert.True(done(), string.Join(" | ", _shown));
        }

        private T Field<T>(string name) => (T)typeof(BTAdmin).GetField(name, Private).GetValue(_admin);

        private void Call(string method, params object[] args) => typeof(BTAdmin).GetMethod(method, Private).Invoke(_admin, args);

        private void Click(string handler) => Call(handler, null, EventArgs.Empty);

        /// <summary>Opens the window and waits until both panes are loaded.</summary>
        private void Open()
        {
            _admin = new BTAdmin();
            _admin.Show();
            Until(() => Field<bool>("FormInitialized") && _admin.Cursor == Cursors.Arrow);
            _shown.Clear();
        }

        private TreeNode CollectionNode(string folder) =>
            Field<TreeNode>("m_OwnerParentNode").Nodes.Cast<TreeNode>().SingleOrDefault(n => ((IIndexCollection)n.Tag).Name == folder);

        private void Select(TreeNode node) => Field<TreeView>("CollectionsTree").SelectedNode = node;

        [Fact]
        public void WindowOpensWithTheFileTreeAndTheUsersCollections()
        {
            string folder = Service.NewFolder("admin-open", "brief.txt", "See 410 U.S. 113 (1973).");
            new BriefToolsServiceWrapper().AddCollectonToIndex(folder);

            Open();

            TreeNodeCollection files = Field<TreeView>("FileSystemTree").Nodes;
            Assert.Equal(new[] { "My Documents", "My Computer", "My Network Places" }, files.Cast<TreeNode>().Take(3).Select(n => n.Text));
            Assert.Contains("Local Disk (/)", files[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "brief.txt" }, CollectionNode(folder).Nodes.Cast<TreeNode>().Select(n => n.Text));
            Field<ListView>("FileSystemList").Items.Clear();
            Call("BuildFileSystemListFiles", folder + "\\");
            ListViewItem file = Field<ListView>("FileSystemList").Items.Cast<ListViewItem>().Single();
            Assert.Equal(new[] { "brief.txt", "TXT File" }, new[] { file.SubItems[0].Text, file.SubItems[3].Text });
        }

        [Fact]
        public void AddedFolderIsIndexedAndTurnsHealthy()
        {
            string folder = Service.NewFolder("admin-add", "brief.txt", "Cf. 347 U.S. 483 (1954).");
            Open();

            Field<ComboBox>("AddressDropDown").Text = folder + "\\";
            Call("AddCollection");
            Assert.StartsWith("You are choosing to add a collection that contains 1 file.", _shown[0]);
            Assert.Equal("Collection '" + folder + "\\' was successfully added.", _shown[1]);

            Select(CollectionNode(folder));
            Click("miTroubleShootingIndexNow_Click");
            Until(() => !Field<System.Windows.Forms.Timer>("indexTimer").Enabled);
            Assert.Equal(DocumentState.Unchanged, ((IndexDocument)CollectionNode(folder).Nodes[0].Tag).State);
            Assert.Equal(14, CollectionNode(folder).ImageIndex); // imageCollectionAverage: the healthy image

            Select(CollectionNode(folder));
            Click("miTroubleShootingIndexNow_Click");
            Click("btnStop_Click");
            Assert.Equal("Status: Stopped", Field<Label>("lblStatus").Text);
            Until(() => Field<BriefToolsServiceWrapper>("_briefToolsServiceWrapper").State.CollectionsInProcess.Length == 0);
        }

        [Fact]
        public void DocumentIsRemovedAndRestoredAndCollectionRemovedUntilRefresh()
        {
            string folder = Service.NewFolder("admin-remove", "memo.txt", "410 U.S. 113");
            new BriefToolsServiceWrapper().AddCollectonToIndex(folder);
            Open();

            TreeNode document = CollectionNode(folder).Nodes[0];
            Call("RemoveNode", document);
            Assert.False(((IndexDocument)document.Tag).Included);
            Select(document);
            Click("miRestore_Click");
            Assert.True(((IndexDocument)document.Tag).Included);

            Call("RemoveNode", CollectionNode(folder));
            Click("miToolsRefresh_Click");
            Assert.Null(CollectionNode(folder));
            Assert.Equal(new[] { "Click OK to remove this document. Click Cancel to cancel.", "Click OK to remove this collection. Click Cancel to cancel." }, _shown.Take(2));
        }

        [Fact]
        public void DialogsOpenFromTheMenus()
        {
            string folder = Service.NewFolder("admin-dialogs", "brief.txt", "410 U.S. 113");
            new BriefToolsServiceWrapper().AddCollectonToIndex(folder);
            Open();

            Select(CollectionNode(folder));
            Click("miTroubleshootingStatus_Click");
            Click("miCollectionProperties_Click");
            Select(CollectionNode(folder).Nodes[0]);
            Click("miTroubleshootingStatus_Click");
            Click("btnOptions_Click");
            Click("miHelpAbout_Click");
            Assert.Equal(new[] { "StatusCollection", "CollectionProperties", "StatusDocument", "BriefToolsOptions", "About" }, _shown);
        }

        [Fact]
        public void EmptyOrNestedFolderGivesTheCodesMessage()
        {
            string parent = Service.NewFolder("admin-parent", "a.txt", "410 U.S. 113");
            new BriefToolsServiceWrapper().AddCollectonToIndex(parent);
            string empty = Service.NewFolder("admin-empty");
            string nested = Service.NewFolder("admin-parent/inner", "b.txt", "347 U.S. 483");
            Open();
            int collections = Field<TreeNode>("m_OwnerParentNode").Nodes.Count;

            _answer = DialogResult.Cancel;
            Field<ComboBox>("AddressDropDown").Text = empty + "\\";
            Call("AddCollection");
            _answer = DialogResult.OK;
            Field<ComboBox>("AddressDropDown").Text = nested + "\\";
            Call("AddCollection");

            Assert.StartsWith("You are choosing to add a collection that contains 0 files.", _shown[0]);
            Assert.Equal("You may not add this collection.  It is a subset of an existing collection.", _shown[2]);
            Assert.Equal(collections, Field<TreeNode>("m_OwnerParentNode").Nodes.Count);
        }
    }
}
