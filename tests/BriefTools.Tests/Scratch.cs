using System; using System.Windows.Forms; using Xunit; using Xunit.Abstractions;
using Minerex.West.Welvolia.BriefToolsII.Options;
namespace BriefTools.Tests {
public class Scratch { ITestOutputHelper o; public Scratch(ITestOutputHelper o){this.o=o;}
 [Fact] public void Dump() {
  Assert.NotNull(Service.Server);
  var f = BriefToolsOptions.Create(); f.Show(); Application.DoEvents(); f.Close();
  var p = new Publications(); p.Show(); Application.DoEvents(); o.WriteLine("pubs ok"); p.Close();
  var e = new ExpPhrases(); e.Show(); Application.DoEvents(); e.Close();
 } } }
