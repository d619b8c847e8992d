using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Ionic.Zip;
using Minerex.West.DataAccess;
using Minerex.West.DataAccess.Sql;
using Minerex.West.Drafting.ServiceIntegration;
using Minerex.West.DraftingAssistant.Utilities;
using Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects;
using Minerex.West.Welvolia.Configuration;
using Xunit;

namespace DraftingAssistant.Tests
{
    /// <summary>
    /// The data layer (024, 028, 031, 032) against a local database through the SQL Compact stand-in, and the
    /// drafting service stand-in started here on a free 127.0.0.1 port.
    /// </summary>
    public class DataLayerTests
    {
        private static readonly string Dir = Path.Combine(Path.GetTempPath(), "da-data-tests-" + Guid.NewGuid().ToString("N"));
        private static readonly string TestDir = Path.GetDirectoryName(typeof(DataLayerTests).Assembly.Location);
        private static readonly string Cs = "Data Source=" + Dir + "\\DraftingAssistant.sdf";
        private static readonly DraftingServices.Server Service;
        private static readonly string Url;

        static DataLayerTests()
        {
            Directory.CreateDirectory(Path.Combine(Dir, "service", "jurisdictions", "NY"));
            File.Copy(Path.Combine(TestDir, "Data", "NY-rules.xml"), Path.Combine(Dir, "service", "jurisdictions", "NY", "NY-rules.xml"));
            File.WriteAllText(Path.Combine(Dir, "DUConfig.json"), "{\"LocalConnectionString\":\"" + Cs.Replace("\\", "\\\\") +
                "\",\"MetadataFileName\":\"metadata.xml\",\"DataFolder\":\"Data\",\"TemplatesFolder\":\"Templates\",\"SampleDocsFolder\":\"SampleDocs\",\"Debug\":false}");
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Service = new DraftingServices.Server(port, Path.Combine(Dir, "service"));
            Url = "http://127.0.0.1:" + port + "/draftingservices/v1";
        }

        public DataLayerTests()
        {
            // The preference folder and working folder are process-wide (shared with the other test classes).
            Environment.SetEnvironmentVariable("WELVOLIA_CONFIG_DIR", Dir);
            Environment.CurrentDirectory = Dir;
            var key = PreferencesXmlStore.GetXmlStore("DraftingAssistant").OpenProductKey(PreferenceCategory.Personal, "Product_Settings/DraftingAssistant");
            key.SetValue("LocalDBType", "0");
            key.SetValue("DocAccess", Dir);
            key.SetValue("DraftingServicesUrl", Url);
            var dbo = new WestDatabaseFactory(WestDatabaseType.SQLCompact, Cs).GetDatabaseObject();
            if (!dbo.DatabaseExists)
                dbo.CreateSchema(File.ReadAllText(Path.Combine(TestDir, "DASchemaCreatorScript.sql")));
        }

        private static IWestConnectionObject Connection()
        {
            return new WestConnectionFactory().GetConnectionObject(WestDatabaseType.SQLCompact, Cs);
        }

        private static MemoryStream Package(string entry, string xmlFile)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipFile()) { zip.AddFile(xmlFile).FileName = entry; zip.Save(ms); }
            ms.Position = 0;
            return ms;
        }

        [Fact]
        public void CreatedDatabaseHoldsTheSchemaAndAnswersKnownCommands()
        {
            var dbo = new WestDatabaseFactory(WestDatabaseType.SQLCompact, Cs).GetDatabaseObject();
            Assert.True(dbo.DatabaseExists);
            Assert.True(dbo.TableExists("Folders"));
            var co = Connection();
            Guid id = Guid.NewGuid();
            var insert = DASqlCommands.InsertFolderCmd;
            co.ExecuteKnownCommand(insert.Key, WestDataUtils.ParseOutSqlParameters(insert.Value),
                new object[] { id, "Briefs", (int)DAFolderType.UserFolder, Guid.Empty, Dir, "u1" }.ToList());
            using (var version = co.GetDataTable(DASqlCommands.SelectLastestAppVersion.Key))
                Assert.Equal(1, (int)version.Rows[0]["LastID"]);
            var select = DASqlCommands.SelectFolderByIDCmd;
            using (var folder = co.GetDataTable(select.Key, WestDataUtils.ParseOutSqlParameters(select.Value), new object[] { id }.ToList()))
            {
                Assert.Equal(id, (Guid)folder.Rows[0]["ID"]);
                Assert.Equal("Briefs", folder.Rows[0]["FolderName"]);
            }
            co.CloseConnection();
        }

        [Fact]
        public void ContentPackageLoadsListsAndDeletesAJurisdiction()
        {
            UpdateImplementer.ProcessZipStream(Package("NY-rules.xml", Path.Combine(TestDir, "Data", "NY-rules.xml")), LawType.State);
            Assert.Contains(UpdateImplementer.GetJurisdictions(), j => j.JurisdictionName == "NY");
            var courts = DASqlCommands.SelectCourtsCmd;
            var names = WestDataUtils.ParseOutSqlParameters(courts.Value);
            using (var rows = Connection().GetDataTable(courts.Key, names, new object[] { "NY" }.ToList()))
                Assert.Equal("Supreme Court", rows.Rows.Cast<System.Data.DataRow>().Single()["GeneralCourt"]);

            UpdateImplementer.DeleteJurisdiction("NY");
            Assert.DoesNotContain(UpdateImplementer.GetJurisdictions(), j => j.JurisdictionName == "NY");
            using (var rows = Connection().GetDataTable(courts.Key, names, new object[] { "NY" }.ToList()))
                Assert.Equal(0, rows.Rows.Count);
        }

        [Fact]
        public void ServiceManagerFetchesJurisdictionsAndMetadataFromTheService()
        {
            using (var sm = new ServiceManager())
            {
                Assert.Equal(0, sm.CreateSamlToken("user", "password").ServiceStatus.StatusCode);
                Assert.Equal(new[] { "NY" }, sm.GetJurisdictions().Permissions);
                using (var zip = ZipFile.Read(sm.GetJurisdictionalMetadata(new RequestMetadata("NY"))))
                using (var xml = new MemoryStream())
                {
                    zip["NY-rules.xml"].Extract(xml);
                    Assert.Contains("da-validation-rules", Encoding.UTF8.GetString(xml.ToArray()));
                }
            }
        }

        [Fact]
        public void ServiceRefusesWithoutSignInAndRefusesEveryLicence()
        {
            var sm = new ServiceManager();
            var e = Assert.Throws<WebException>(() => sm.GetJurisdictions());
            Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)e.Response).StatusCode);
            Assert.False(sm.GetLicense("ANY-KEY", "m1", "machine", "DATRANSACTIONAL").user.isValid);
        }

        [Fact]
        public void PackageThatIsNoZipIsRejected()
        {
            Assert.Throws<ZipException>(() => UpdateImplementer.ProcessZipStream(new MemoryStream(Encoding.UTF8.GetBytes("not a zip")), LawType.State));
        }
    }
}
