using System; using System.Linq; using System.Threading; using Xunit; using Xunit.Abstractions;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition; using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;
namespace BriefTools.Tests {
public class Scratch { ITestOutputHelper o; public Scratch(ITestOutputHelper o){this.o=o;}
 [Fact] public void Dump() {
  string folder = Service.NewFolder("dbg", "brief.txt", "See 410 U.S. 113 (1973).");
  var w = new BriefToolsServiceWrapper();
  var c = (IndexCollectionWrapper)w.AddCollectonToIndex(folder);
  o.WriteLine("added " + c.Name + " " + c.ID);
  foreach (IndexDocument d in c.GetDocuments()) o.WriteLine("before " + d.Name + " " + d.State);
  o.WriteLine("valid [" + FolderValidator.GetValidFolder(folder) + "] " + FolderValidator.IsValidFolder(folder) + " " + string.Join(",", new Minerex.West.Welvolia.BriefToolsII.Utilities.Common.Config().ValidExtensions)); o.WriteLine("subs " + c.GetSubCollections().Count);
  c.IndexThis();
  for (int i = 0; i < 50; i++) { o.WriteLine(w.State.Status + " " + w.State.DocumentsRemaining); if (w.State.Status != "Indexing") break; Thread.Sleep(100);} 
  w.CleanCache();
  foreach (IndexCollectionWrapper x in w.GetIndexCollections()) { o.WriteLine("col " + x.Name); foreach (IndexDocument d in x.GetDocuments()) o.WriteLine("  " + d.Name + " " + d.State); }
  Assert.True(false);
 } } }
