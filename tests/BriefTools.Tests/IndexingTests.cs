/*
 * Exercises collection indexing end to end against the local server that Service starts. Each test
 * creates a folder of text files, adds it as a collection, and starts indexing. It then polls
 * until the status leaves "Indexing" and checks document states, include flags and what the server
 * reports. Find and IndexAndWait are the shared path: every lookup clears the wrapper's cache and
 * reads the collections again. The tests share one process-wide server and preference store, and
 * test parallelization is disabled for the assembly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Minerex.West.BriefToolsII.ServiceIntegration;
using Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects;
using Minerex.West.BriefToolsII.ServiceIntegration.ServiceExceptions;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using Minerex.West.Welvolia.Configuration;
using Xunit;

namespace BriefTools.Tests
{
    public class IndexingTests
    {
        /// <summary>
        /// Clearing the cache first makes flags changed through earlier objects visible. Single
        /// throws when no collection, or more than one, has the name, so a missing or duplicated
        /// collection fails the test.
        /// </summary>
        private static IndexCollectionWrapper Find(BriefToolsServiceWrapper wrapper, string folder)
        {
            wrapper.CleanCache();
            return wrapper.GetIndexCollections().Cast<IndexCollectionWrapper>().Single(c => c.Name == folder);
        }

        private static List<IndexDocument> IndexAndWait(BriefToolsServiceWrapper wrapper, string folder)
        {
            Find(wrapper, folder).IndexThis();
            // Polls every 100 ms for at most 300 rounds, about 30 seconds. If the status is not
            // "Indexing" at the first read, the loop ends at once. If time runs out, the lookup
            // below still runs on whatever has been indexed.
            for (int i = 0; i < 300 && wrapper.State.Status == "Indexing"; i++) Thread.Sleep(100);
            // The collection is looked up again rather than reused, so the documents come from a
            // fresh read after indexing.
            return Find(wrapper, folder).GetDocuments().Cast<IndexDocument>().ToList();
        }

        [Fact]
        public void AddedFolderIsIndexedWithItsCitations()
        {
            // The text carries two citations; the relationship check below expects the recognizer
            // to find both.
            string folder = Service.NewFolder("briefs", "brief.txt", "See Roe v. Wade, 410 U.S. 113 (1973); accord 123 F.3d 456 (9th Cir. 1997).");
            var wrapper = new BriefToolsServiceWrapper();
            wrapper.AddCollectonToIndex(folder);

            // Single also asserts that exactly one document was indexed.
            IndexDocument doc = IndexAndWait(wrapper, folder).Single();
            Assert.Equal("brief.txt", doc.Name);
            Assert.Equal(DocumentState.Unchanged, doc.State);
            // The hover text holds a "Status : <state>" line ending in a newline.
            Assert.Contains("Status : Unchanged\n", new FileBrowserHelper().BuildDocumentHover(doc));
            // Asks the server which collections cite the two citations for the configured user.
            // The expectation is one collection with one document holding both citations, in the
            // order they appear in the text.
            List<BTCollectionInfo> citing = new BTServiceHelper().RetrieveRelationshipInfo("alice", new List<string> { "410 U.S. 113", "123 F.3d 456" });
            Assert.Equal(new[] { "410 U.S. 113", "123 F.3d 456" }, citing.Single().Documents.Single().Citations.Select(c => c.CitationText));
        }

        [Fact]
        public void FileInfoHasTheShellsLayout()
        {
            // SHFILEINFO: HICON hIcon; int iIcon; DWORD dwAttributes; then the names
            Assert.Equal(IntPtr.Size + 8, (int)System.Runtime.InteropServices.Marshal.OffsetOf(typeof(FileBrowserHelper.SHFILEINFO), "szDisplayName"));
        }

        [Fact]
        public void DocumentAndCollectionAreRemovedAndRestored()
        {
            string folder = Service.NewFolder("memos", "memo.txt", "Cf. 347 U.S. 483.");
            var wrapper = new BriefToolsServiceWrapper();
            wrapper.AddCollectonToIndex(folder);
            IndexDocument doc = IndexAndWait(wrapper, folder).Single();

            // The flag is set on the object read before. The next fresh read shows Removed, so
            // exclusion takes effect without reindexing.
            doc.Included = false;
            Assert.Equal(DocumentState.Removed, Find(wrapper, folder).GetDocuments().Cast<IndexDocument>().Single().State);
            // Restored through a newly read object, and checked through yet another one.
            Find(wrapper, folder).GetDocuments().Cast<IndexDocument>().Single().Included = true;
            Assert.True(Find(wrapper, folder).GetDocuments().Cast<IndexDocument>().Single().Included);

            // Excluding the whole collection removes it from the list once the cache is cleared.
            Find(wrapper, folder).Included = false;
            wrapper.CleanCache();
            Assert.DoesNotContain(wrapper.GetIndexCollections().Cast<IndexCollectionWrapper>(), c => c.Name == folder);
        }

        [Fact]
        public void DocumentRestoredRightAfterRemovalIsIncludedAgain()
        {
            string folder = Service.NewFolder("drafts", "draft.txt", "See 347 U.S. 483.");
            var wrapper = new BriefToolsServiceWrapper();
            wrapper.AddCollectonToIndex(folder);
            // Read before indexing and reused after it; its ID names the collection in the server
            // query below.
            IndexCollectionWrapper collection = Find(wrapper, folder);
            IndexDocument doc = IndexAndWait(wrapper, folder).Single();

            // Off and straight back on, with no reindex between. After the reindex below, the
            // server must still hold the document as included.
            doc.Included = false;
            doc.Included = true;
            collection.IndexThis();
            for (int i = 0; i < 300 && wrapper.State.Status == "Indexing"; i++) Thread.Sleep(100);
            var server = new BTServiceHelper().RetrieveCollectionInfo("alice", new List<string> { collection.ID });
            Assert.True(server.Single().Documents.Single().DocumentIncludeFlag);
        }

        [Fact]
        public void NestedFolderRemovedStaysRemovedAfterRefresh()
        {
            string folder = Service.NewFolder("nested", "top.txt", "See 347 U.S. 483.");
            Service.NewFolder("nested/a/b", "deep.txt", "See 410 U.S. 113.");
            var wrapper = new BriefToolsServiceWrapper();
            wrapper.AddCollectonToIndex(folder);
            IndexAndWait(wrapper, folder);
            // Walks nested → a → b from a fresh Find on every call, so each assertion sees current
            // state rather than a cached object.
            IIndexCollection b() => ((IIndexCollection)Find(wrapper, folder).GetSubCollections().Cast<IIndexCollection>().Single(c => c.Name == "a")).GetSubCollections().Cast<IIndexCollection>().Single(c => c.Name == "b");

            b().Included = false;
            Assert.False(b().Included);
            // Reindexing the parent must not bring the excluded subfolder back.
            IndexAndWait(wrapper, folder);
            Assert.False(b().Included);
            b().Included = true;
            IndexAndWait(wrapper, folder);
            // Document names are relative to the top collection and use backslashes, hence
            // a\b\deep.txt.
            Assert.Equal(DocumentState.Unchanged, b().GetDocuments().Cast<IndexDocument>().Single(d => d.Name == @"a\b\deep.txt").State);
        }

        [Fact]
        public void MistakesTheCodeChecksForAreRefused()
        {
            string folder = Service.NewFolder("cases", "a.txt", "410 U.S. 113");
            var wrapper = new BriefToolsServiceWrapper();
            wrapper.AddCollectonToIndex(folder);
            // A folder inside an added collection is refused. So is adding the same folder again.
            Assert.Contains("subset of an existing", Assert.ThrowsAny<Exception>(() => wrapper.AddCollectonToIndex(Service.NewFolder("cases/old"))).Message);
            Assert.Contains("already added", Assert.ThrowsAny<Exception>(() => wrapper.AddCollectonToIndex(folder)).Message);
            // Root + "/cases" is a plain local path, not the UNC form NewFolder returns, and is
            // refused.
            Assert.Contains("Not a valid Path", Assert.ThrowsAny<Exception>(() => wrapper.AddCollectonToIndex(Service.Root + "/cases")).Message);
            // A user missing from the server's accepted list gets UserIneligibleException.
            Assert.Throws<Minerex.West.BriefToolsII.ServiceIntegration.ServiceExceptions.UserIneligibleException>(() => new BTServiceHelper().RetrieveCollectionInfo("mallory"));
        }

        [Fact]
        public void SessionIsRefusedUntilASessionTokenIsCached()
        {
            // Both settings together make UsingKMCiteRec true. The finally block puts them back
            // even if an assertion fails, so later tests do not run with them.
            var config = new Config { KMServerURL = "http://127.0.0.1:1/", SendDocToKM = true };
            try
            {
                Assert.True(config.UsingKMCiteRec);
                // Called twice to show the refusal is not a one-time effect.
                Assert.Throws<AuthenticationException>(() => Session.GetSession());
                Assert.Throws<AuthenticationException>(() => Session.GetSession());
            }
            finally
            {
                config.KMServerURL = "";
                config.SendDocToKM = false;
            }
            Assert.False(config.UsingKMCiteRec);
            Assert.Throws<AuthenticationException>(() => Session.GetSession());
            Assert.Throws<AuthenticationException>(() => Session.GetSession());
            // Only once a token sits in the data cache under this key does GetSession succeed, and
            // it hands back that token.
            new DataCache().Set("welvolia_da_sessionToken", "alice-token");
            Assert.Equal("alice-token", Session.GetSession().AuthenticationToken);
        }
    }
}
