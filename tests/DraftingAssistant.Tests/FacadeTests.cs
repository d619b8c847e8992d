using System.IO;
using Minerex.West.DraftingAssistant.DataAccess;
using Xunit;

namespace DraftingAssistant.Tests
{
    /// <summary>The façade (029) the Office/script host calls, over the local database in the shared test folder.</summary>
    public class FacadeTests
    {
        private static readonly string Dir = DraftingTestEnvironment.Dir;
        private readonly DraftingDataFactory _factory;

        public FacadeTests()
        {
            DraftingTestEnvironment.Prepare();
            _factory = DraftingDataFactory.CreateDuringInstall();
            Assert.True(_factory.CreateDatabase());
        }

        /// <summary>
        /// Takes the first "ID" value from the JSON the façade returns. When nothing matches,
        /// Groups[1].Value is the empty string.
        /// </summary>
        private static string Id(string json) { return System.Text.RegularExpressions.Regex.Match(json, "\"ID\":\"([^\"]+)\"").Groups[1].Value; }

        [Fact]
        public void FolderAndModelDocumentLiveAndDie()
        {
            _factory.InitializeUser();
            string userRoot = _factory.GetUserFolderRoot();
            // The user root is looked up by its path with a trailing separator.
            string rootId = Id(_factory.GetFolder(userRoot + Path.DirectorySeparatorChar, 1));
            string folderId = _factory.CreateFolder("Briefs", rootId, 1, true, false);
            File.WriteAllText(Path.Combine(Dir, "motion.rtf"), "{\\rtf1 Motion}");

            string docId = _factory.ImportDocument("motion.rtf", Dir, folderId, 2, false);
            Assert.Contains("motion.rtf", _factory.GetNextTreeLevel(folderId, 2));
            string path = _factory.GetDocumentPath(docId, 2);
            // The stored document keeps the imported bytes, and looking up its path gives back the
            // same ID.
            Assert.Equal("{\\rtf1 Motion}", File.ReadAllText(path));
            Assert.Equal(docId, Id(_factory.GetDocument(path, 2)));

            _factory.DeleteDocument(docId, 2);
            // Deleting removes the file on disk, the folder's directory and its entry in the tree.
            Assert.False(File.Exists(path));
            _factory.DeleteFolder(folderId, 2);
            Assert.False(Directory.Exists(Path.Combine(userRoot, "Briefs")));
            Assert.DoesNotContain("Briefs", _factory.GetNextTreeLevel(rootId, 1));
        }

        [Fact]
        public void MoveThatCopiesNothingLeavesTheSource()
        {
            _factory.InitializeUser();
            string rootId = Id(_factory.GetFolder(_factory.GetUserFolderRoot() + Path.DirectorySeparatorChar, 1));
            string a = _factory.CreateFolder("A", rootId, 1, true, true), b = _factory.CreateFolder("B", rootId, 1, true, true);
            string sub = _factory.CreateFolder("Sub", a, 2, true, true);
            File.WriteAllText(Path.Combine(Dir, "memo.txt"), "new");
            string docId = _factory.ImportDocument("memo.txt", Dir, a, 2, false);
            // The same name is imported twice with different text: A keeps "new" and B keeps
            // "old". A move from A into B therefore meets a name B already holds.
            File.WriteAllText(Path.Combine(Dir, "memo.txt"), "old");
            _factory.ImportDocument("memo.txt", Dir, b, 2, false);
            try
            {
                _factory.MoveDocument(docId, 2, b, 2, false); // onto a name kept in B
                _factory.MoveDocument(docId, 2, a, 2, false); // into its own folder
                _factory.MoveFolder(a, 2, rootId, 1, true);   // into its own parent
                // A folder cannot move into its own subfolder. After all four moves the document
                // must still read "new", so none of them copied over it.
                Assert.Throws<System.Exception>(() => _factory.MoveFolder(a, 2, sub, 2, false));
                Assert.Equal("new", File.ReadAllText(_factory.GetDocumentPath(docId, 2)));
            }
            finally
            {
                // Cleanup runs in finally because the database is shared, and A and B must not
                // reach later tests.
                _factory.DeleteFolder(a, 2);
                _factory.DeleteFolder(b, 2);
            }
        }

        [Fact]
        public void FirstContentUpdateOfAnInstallFetchesTheStatesRules()
        {
            var config = new Minerex.West.DraftingAssistant.Utilities.Config();
            _factory.UpdateContent(null); // never checked before: the update runs on its own thread and stamps the check
            // Polls up to 300 × 100 ms = 30 s for the background update to stamp CULastChecked,
            // stopping early once it is set.
            for (int i = 0; i < 300 && config.CULastChecked == null; i++) System.Threading.Thread.Sleep(100);
            try
            {
                Assert.NotNull(config.CULastChecked);
                Assert.Equal("1", config.CUFrequency); // a daily update stays daily
                Assert.Contains("Supreme Court", _factory.GetCourtsByState("NY"));
            }
            finally
            {
                // All rules are removed so the next test starts with no rules.
                _factory.DeleteAllRules();
            }
        }

        [Fact]
        public void CourtsOfAContentPackageAreListedByJurisdiction()
        {
            string zip = Path.Combine(Dir, "NY.zip");
            // The package is built in memory and written out because InsertRuleset takes a file
            // path.
            using (var package = DraftingTestEnvironment.Package("NY-rules.xml", Path.Combine(DraftingTestEnvironment.TestDir, "Data", "NY-rules.xml")))
                File.WriteAllBytes(zip, package.ToArray());
            _factory.InsertRuleset(zip);
            try
            {
                Assert.Contains("Supreme Court", _factory.GetCourtsByState("NY"));
                // After DeleteAllRules only this NY package is loaded, so CA must not list its
                // court.
                Assert.DoesNotContain("Supreme Court", _factory.GetCourtsByState("CA"));
            }
            finally
            {
                _factory.DeleteAllRules();
            }
        }
    }
}
