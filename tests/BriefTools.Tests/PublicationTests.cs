using System.Linq;
using System.Windows.Forms;
using Minerex.West.Welvolia.BriefToolsII.Options;
using Minerex.West.Welvolia.BriefToolsII.Options.PubUtils;
using Xunit;

namespace BriefTools.Tests
{
    public class PublicationTests
    {
        [Fact]
        public void UserPublicationAndAbbreviationAreFoundAgain()
        {
            Assert.NotNull(Service.Server);
            Assert.Equal("United States Supreme Court", AbbreviationsUtility.Get().FindAbbreviation("U.S.").CourtName);
            Assert.Equal("United States Code", AbbreviationsUtility.Get().FindAbbreviation("usca").CourtName);

            var pub = new UserPublication { CourtName = "Texas Business Court", DisplayName = "Tex. Bus.", Category = PubCategory.Caselaw, Jurisdiction = Jurisdiction.State };
            pub.AddUserAbbreviation(Abbreviation.Format("Tex. Bus. Ct."));
            Assert.Throws<DuplicateAbbreviationException>(() => pub.AddUserAbbreviation("F3D"));
            pub.CommitChanges();
            var longPub = new UserPublication { CourtName = "Texas Fifteenth Court of Appeals", DisplayName = "Tex. Fifteenth Ct. App. Reports", Category = PubCategory.Caselaw, Jurisdiction = Jurisdiction.State };
            longPub.AddUserAbbreviation(Abbreviation.Format("Tex. 15th App."));
            longPub.CommitChanges();
            PublicationsUtility.Get().CommitChanges();
            AbbreviationsUtility.Get().CommitChanges();
            PublicationsUtility.Get().Dispose();
            AbbreviationsUtility.Get().Dispose();

            Publication found = AbbreviationsUtility.Get().FindAbbreviation("tex bus ct");
            Assert.IsType<UserPublication>(found);
            Assert.Equal("Texas Business Court", found.CourtName);
            Assert.Equal(new[] { "TEXBUSCT" }, found.Abbreviations.ConvertAll(a => a.Text));
            Publication foundLong = AbbreviationsUtility.Get().FindAbbreviation("tex 15th app");
            Assert.Equal("Texas Fifteenth Court of Appeals", foundLong.CourtName);
            Assert.Equal("Tex. Fifteenth Ct. App. R", foundLong.DisplayName);
            Assert.True(PublicationsUtility.Get().PublicationWithNameExists("Texas Business Court"));
            Assert.Null(AbbreviationsUtility.Get().FindAbbreviation("Tex. App."));
        }

        [Fact]
        public void AbbreviationAddedAfterNewPublicationGoesToTheNewOne()
        {
            Assert.NotNull(Service.Server);
            using (var dialog = new Publications())
            {
                dialog.Show();
                ListView list = dialog.Controls.OfType<ListView>().Single();
                TextBox text = dialog.Controls.OfType<TextBox>().Single();
                Button button(string caption) => dialog.Controls.OfType<Button>().Single(b => b.Text == caption);
                list.Items[0].Selected = true;
                text.Text = "Court of Tests";
                button("New Publication").PerformClick();
                text.Text = "Tst. Ct.";
                button("Add Abbreviation").PerformClick();
                Assert.Equal(new[] { "TSTCT" }, ((Publication)list.Items[list.Items.Count - 1].Tag).Abbreviations.ConvertAll(a => a.Text));
                Assert.DoesNotContain("TSTCT", ((Publication)list.Items[0].Tag).Abbreviations.ConvertAll(a => a.Text));
            }
        }
    }
}
