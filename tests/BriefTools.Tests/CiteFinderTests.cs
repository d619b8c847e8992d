using System.Linq;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites;
using Xunit;

namespace BriefTools.Tests
{
    public class CiteFinderTests
    {
        [Fact]
        public void CiteIdentifierReportsTheCitationsOfAParagraph()
        {
            const string text = "Roe v. Wade, 410 U.S. 113 (1973), settled it. See 410 U.S. at 120; 42 U.S.C. § 1983; again 410 U.S. 113.";
            using (var finder = new CiteIdentifier(true, false, false))
            {
                finder.FindCites(text, null);
                var cites = finder.GetCitations().Cast<CiteInfo>().ToList();
                Assert.Equal(new[] { "410 U.S. 113 (1973)", "410 U.S. at 120", "42 U.S.C. § 1983" }, cites.Select(c => c.FullCiteText));
                Assert.Equal(new[] { CiteForm.FormType.Main, CiteForm.FormType.Short, CiteForm.FormType.Main }, cites.Select(c => c.Form.Form).ToArray());
                Assert.Equal(new[] { CiteCategory.CategoryType.Caselaw, CiteCategory.CategoryType.Caselaw, CiteCategory.CategoryType.Statute }, cites.Select(c => c.CiteCategory.Category).ToArray());
                Assert.Equal(text.IndexOf("410 U.S. at"), cites[1].Start);
                Assert.Equal(4, finder.GetCitations(true, false, false).Count);
            }
        }
    }
}
