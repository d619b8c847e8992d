/*
 * Tests the Drafting Assistant data layer against a SQL Compact database file in a per-process
 * temporary folder and a local drafting services server. DraftingTestEnvironment's static
 * constructor writes the two JSON config files and starts the server on a free port, serving files
 * under service. Prepare points the config environment variable and current directory at that
 * folder and writes the install preferences. Every DataLayerTests constructor calls Prepare and
 * creates the schema if the database file does not exist yet. Most tests load packages through
 * UpdateImplementer.ProcessZipStream and check the rows, folders and files that result. They
 * delete the NY jurisdiction in a finally block, so each test starts without it; some add a
 * temporary trigger to force a database failure and check rollback.
 */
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
    /// What the Drafting Assistant tests share: a folder with the local database (SQL Compact stand-in), the
    /// preference store, DUConfig.json and DraftingConfig.json, and the drafting service stand-in on a free port.
    /// </summary>
    internal static class DraftingTestEnvironment
    {
        /// <summary>
        /// A new GUID per process keeps runs apart.
        /// </summary>
        internal static readonly string Dir = Path.Combine(Path.GetTempPath(), "da-data-tests-" + Guid.NewGuid().ToString("N"));
        internal static readonly string TestDir = Path.GetDirectoryName(typeof(DraftingTestEnvironment).Assembly.Location);
        /// <summary>
        /// The same connection string goes into both config files and into the direct connections
        /// the tests open, so all of them use one database file.
        /// </summary>
        internal static readonly string Cs = "Data Source=" + Dir + "\\DraftingAssistant.sdf";
        internal static readonly string Url;
        private static readonly DraftingServices.Server Service;

        static DraftingTestEnvironment()
        {
            // The server serves jurisdictions from this folder. Only NY is placed here, which the
            // ServiceManager test relies on.
            Directory.CreateDirectory(Path.Combine(Dir, "service", "jurisdictions", "NY"));
            File.Copy(Path.Combine(TestDir, "Data", "NY-rules.xml"), Path.Combine(Dir, "service", "jurisdictions", "NY", "NY-rules.xml"));
            // Backslashes are doubled for JSON, e.g. Data Source=C:\t\x.sdf is written as Data
            // Source=C:\\t\\x.sdf.
            string cs = "\"LocalConnectionString\":\"" + Cs.Replace("\\", "\\\\") + "\",\"DataFolder\":\"Data\",\"TemplatesFolder\":\"Templates\",\"SampleDocsFolder\":\"SampleDocs\"";
            File.WriteAllText(Path.Combine(Dir, "DUConfig.json"), "{" + cs + ",\"MetadataFileName\":\"metadata.xml\",\"Debug\":false}");
            File.WriteAllText(Path.Combine(Dir, "DraftingConfig.json"), "{" + cs + ",\"StateList\":\"NY\",\"LitString\":\"Litigation\",\"TransString\":\"Transactional\"}");
            // Binding port 0 picks a free port. It is released so the server can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Service = new DraftingServices.Server(port, Path.Combine(Dir, "service"));
            Url = "http://127.0.0.1:" + port + "/draftingservices/v1";
        }

        // The preference folder and working folder are process-wide (shared with the other test classes). The settings
        // are those an install makes (README): folders ending in a separator, the law type encrypted.
        internal static void Prepare()
        {
            // Called before every test because these values are process-wide and another test
            // class may have changed them.
            Environment.SetEnvironmentVariable("WELVOLIA_CONFIG_DIR", Dir);
            Environment.CurrentDirectory = Dir;
            var store = PreferencesXmlStore.GetXmlStore("DraftingAssistant");
            var key = store.OpenProductKey(PreferenceCategory.Personal, "Product_Settings/DraftingAssistant");
            key.SetValue("LocalDBType", "0");
            key.SetValue("DocAccess", Dir + Path.DirectorySeparatorChar);
            key.SetValue("UserDocAccess", Path.Combine(Dir, "user") + Path.DirectorySeparatorChar);
            key.SetValue("UserID", "tester");
            key.SetValue("DraftingServicesUrl", Url);
            key.SetValue("InstallType", "1");
            key.SetEncryptedValue("LawType", "Litigation");
            store.OpenProductKey(PreferenceCategory.Personal, "Product_Settings/DraftingAssistant/Preferences").SetValue("CUFrequency", "1");
        }

        /// <summary>
        /// Setting FileName replaces the source path in the archive with the given entry name. The
        /// position is reset to 0 so the reader starts at the beginning, and the caller owns the
        /// stream.
        /// </summary>
        internal static MemoryStream Package(string entry, string xmlFile)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipFile()) { zip.AddFile(xmlFile).FileName = entry; zip.Save(ms); }
            ms.Position = 0;
            return ms;
        }
    }

    /// <summary>The data layer (024, 028, 031, 032) against the local database and the drafting service stand-in.</summary>
    public class DataLayerTests
    {
        private static readonly string Dir = DraftingTestEnvironment.Dir;
        private static readonly string TestDir = DraftingTestEnvironment.TestDir;
        private static readonly string Cs = DraftingTestEnvironment.Cs;

        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every test. The schema is
        /// created only when the database file is missing, in practice for the first test.
        /// </summary>
        public DataLayerTests()
        {
            DraftingTestEnvironment.Prepare();
            var dbo = new WestDatabaseFactory(WestDatabaseType.SQLCompact, Cs).GetDatabaseObject();
            if (!dbo.DatabaseExists)
                dbo.CreateSchema(File.ReadAllText(Path.Combine(TestDir, "DASchemaCreatorScript.sql")));
        }

        private static IWestConnectionObject Connection()
        {
            return new WestConnectionFactory().GetConnectionObject(WestDatabaseType.SQLCompact, Cs);
        }

        [Fact]
        public void CreatedDatabaseHoldsTheSchemaAndAnswersKnownCommands()
        {
            // A separate database file, so creating the schema here does not touch the shared one.
            string cs = "Data Source=" + Dir + "\\job1.sdf";
            var dbo = new WestDatabaseFactory(WestDatabaseType.SQLCompact, cs).GetDatabaseObject();
            Assert.True(dbo.CreateSchema(File.ReadAllText(Path.Combine(TestDir, "DASchemaCreatorScript.sql"))));
            Assert.True(dbo.TableExists("Folders"));
            var co = new WestConnectionFactory().GetConnectionObject(WestDatabaseType.SQLCompact, cs);
            Guid id = Guid.NewGuid();
            var insert = DASqlCommands.InsertFolderCmd;
            // Parameter names are parsed from the command text, and the values are bound in that
            // order.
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
            // The rules package is loaded as state law; NY must then be listed with one court row.
            UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("NY-rules.xml", Path.Combine(TestDir, "Data", "NY-rules.xml")), LawType.State);
            Assert.Contains(UpdateImplementer.GetJurisdictions(), j => j.JurisdictionName == "NY");
            var courts = DASqlCommands.SelectCourtsCmd;
            var names = WestDataUtils.ParseOutSqlParameters(courts.Value);
            using (var rows = Connection().GetDataTable(courts.Key, names, new object[] { "NY" }.ToList()))
                Assert.Equal("Supreme Court", rows.Rows.Cast<System.Data.DataRow>().Single()["GeneralCourt"]);

            // Deleting the jurisdiction also removes its court rows, as the empty query below
            // shows.
            UpdateImplementer.DeleteJurisdiction("NY");
            Assert.DoesNotContain(UpdateImplementer.GetJurisdictions(), j => j.JurisdictionName == "NY");
            using (var rows = Connection().GetDataTable(courts.Key, names, new object[] { "NY" }.ToList()))
                Assert.Equal(0, rows.Rows.Count);

            // Two rulesets of a new court; SQL Server Compact refuses the first one's doc type (over nvarchar(255)),
            // so that ruleset is rolled back with the court it inserted, and the second one inserts the court again.
            string rules = File.ReadAllText(Path.Combine(TestDir, "Data", "NY-rules.xml")).Replace("1234", "5678").Replace(">Supreme Court<", ">Appellate Division<");
            string package = Path.Combine(Dir, "NY-two-rules.xml");
            // Both copies get 1234 changed to 5678 and a new court name. The first gets a
            // 300-character value in place of "Motion to Dismiss"; only the second has
            // I0A1B2C3D4E5F changed, so the two rulesets are distinct.
            File.WriteAllText(package, "<metadata>" + rules.Replace("Motion to Dismiss", new string('x', 300))
                + rules.Replace("I0A1B2C3D4E5F", "I0A1B2C3D4E60") + "</metadata>");
            using (var ce = new System.Data.SqlServerCe.SqlCeConnection(Cs))
            using (var trigger = new System.Data.SqlServerCe.SqlCeCommand("CREATE TRIGGER DocTypeSize BEFORE INSERT ON DocumentType WHEN length(NEW.DocType) > 255 BEGIN SELECT RAISE(ABORT, 'data truncated'); END", ce))
            {
                ce.Open();
                // From here on, any DocumentType insert whose DocType is longer than 255
                // characters aborts with an error, so the first ruleset fails inside
                // ProcessZipStream.
                trigger.ExecuteNonQuery();
                try
                {
                    UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("NY-two-rules.xml", package), LawType.State);
                    using (var rows = Connection().GetDataTable(courts.Key, names, new object[] { "NY" }.ToList()))
                        Assert.Equal("Appellate Division", rows.Rows.Cast<System.Data.DataRow>().Single()["GeneralCourt"]);
                }
                finally
                {
                    // The trigger is dropped and NY deleted even when an assertion fails, so later
                    // inserts are not refused.
                    trigger.CommandText = "DROP TRIGGER DocTypeSize";
                    trigger.ExecuteNonQuery();
                    UpdateImplementer.DeleteJurisdiction("NY");
                }
            }

            // A court's one ruleset deleted and a new ruleset of that court in the same package: the court is inserted again.
            UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("NY-rules.xml", Path.Combine(TestDir, "Data", "NY-rules.xml")), LawType.State);
            rules = File.ReadAllText(Path.Combine(TestDir, "Data", "NY-rules.xml"));
            // The first copy gets a Deleted status block after its publications and the second a
            // changed I0A1B2C3D4E5F. Processing must leave exactly one Supreme Court row.
            File.WriteAllText(package, "<metadata>" + rules.Replace("</md.publications>", "</md.publications><md.descriptions><md.westlawdescrip><md.document.statuses>"
                + "<md.document.status>Deleted</md.document.status></md.document.statuses></md.westlawdescrip></md.descriptions>") + rules.Replace("I0A1B2C3D4E5F", "I0A1B2C3D4E61") + "</metadata>");
            try
            {
                UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("NY-two-rules.xml", package), LawType.State);
                using (var rows = Connection().GetDataTable(courts.Key, names, new object[] { "NY" }.ToList()))
                    Assert.Equal("Supreme Court", rows.Rows.Cast<System.Data.DataRow>().Single()["GeneralCourt"]);
            }
            finally
            {
                UpdateImplementer.DeleteJurisdiction("NY");
            }
        }

        [Fact]
        public void TemplateAndSampleDocumentAreFiledUnderTheirStatesFolders()
        {
            // Builds the data factory the way an install does and creates the database; the call
            // must report success even though the constructor may already have created it.
            var factory = Minerex.West.DraftingAssistant.DataAccess.DraftingDataFactory.CreateDuringInstall();
            Assert.True(factory.CreateDatabase());
            var ms = new MemoryStream();
            using (var zip = new ZipFile())
            {
                // An empty directory name puts both entries at the root of the archive.
                zip.AddFile(Path.Combine(TestDir, "Data", "NY-template.xml"), "");
                zip.AddFile(Path.Combine(TestDir, "Data", "NY-sample.xml"), "");
                zip.Save(ms);
            }
            ms.Position = 0;
            // This overload takes the jurisdiction name rather than a law type.
            UpdateImplementer.ProcessZipStream(ms, "NY");
            try
            {
                // The template is filed under Templates/State/NY/<court>, the sample under
                // SampleDocs/State/NY/<court>.
                Assert.Equal(Path.Combine("Templates", "State", "NY", "Supreme Court, Kings County"), FolderOf("I1111aaaa2222bbbb"));
                Assert.Equal(Path.Combine("SampleDocs", "State", "NY", "Supreme Court"), FolderOf("I3333cccc4444dddd"));
                // Opened, the template is fetched into DocAccess; the host's working folder is elsewhere.
                File.WriteAllText(Path.Combine(Dir, "service", "I1111aaaa2222bbbb.rtf"), "{\\rtf1 Notice}");
                string template = factory.GetDocumentPath("I1111aaaa2222bbbb", 3);
                factory.GetDocument(template, 3);
                // Deleting must find the fetched file by its full path, not relative to the
                // current directory.
                Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Dir, "host")).FullName;
                UpdateImplementer.DeleteJurisdiction("NY");
                Assert.False(File.Exists(template));
            }
            finally
            {
                // Runs even if an assertion fails; on success it repeats the delete already done.
                UpdateImplementer.DeleteJurisdiction("NY");
            }
        }

        [Fact]
        public void SameNamedTemplatesOfTwoCourtsGoWithTheirJurisdiction()
        {
            var factory = Minerex.West.DraftingAssistant.DataAccess.DraftingDataFactory.CreateDuringInstall();
            Assert.True(factory.CreateDatabase());
            string template = File.ReadAllText(Path.Combine(TestDir, "Data", "NY-template.xml")), package = Path.Combine(Dir, "NY-templates.xml");
            // Three templates: the original in Kings County, a renamed one moved to Queens, and a
            // third with another ID that stays in Kings County with the same name as the first.
            File.WriteAllText(package, "<metadata>" + template + template.Replace("I1111aaaa2222bbbb", "I1111aaaa2222cccc").Replace("Kings", "Queens")
                + template.Replace("I1111aaaa2222bbbb", "I1111aaaa2222dddd") + "</metadata>");
            UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("NY-templates.xml", package), "NY");
            try
            {
                var files = new[] { factory.GetDocumentPath("I1111aaaa2222bbbb", 3), factory.GetDocumentPath("I1111aaaa2222cccc", 3) };
                foreach (string file in files)
                {
                    // The template files are created by hand at the paths the factory reports.
                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    File.WriteAllText(file, "{\\rtf1 Notice}");
                }
                // One of the two Kings County templates deleted: the file the other one names stays.
                File.WriteAllText(package, "<metadata>" + template.Replace("</md.descriptions>", "<md.westlawdescrip><md.document.statuses>"
                    + "<md.document.status>Deleted</md.document.status></md.document.statuses></md.westlawdescrip></md.descriptions>") + "</metadata>");
                // The package now holds only the first template, marked Deleted.
                UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("NY-templates.xml", package), "NY");
                Assert.True(File.Exists(files[0]));
                UpdateImplementer.DeleteJurisdiction("NY");
                // Deleting the jurisdiction removes the files of both courts.
                Assert.DoesNotContain(files, File.Exists);
            }
            finally
            {
                UpdateImplementer.DeleteJurisdiction("NY");
            }
        }

        [Fact]
        public void MovedTemplateWhoseUpdateIsRefusedKeepsItsOldFile()
        {
            var factory = Minerex.West.DraftingAssistant.DataAccess.DraftingDataFactory.CreateDuringInstall();
            Assert.True(factory.CreateDatabase());
            string template = File.ReadAllText(Path.Combine(TestDir, "Data", "NY-template.xml")), package = Path.Combine(Dir, "NY-moved.xml");
            UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("NY-template.xml", Path.Combine(TestDir, "Data", "NY-template.xml")), "NY");
            // The file is created by hand at the path the factory reports before the update.
            string file = factory.GetDocumentPath("I1111aaaa2222bbbb", 3);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "{\\rtf1 Notice}");
            // Moved to another court with a title SQL Server Compact refuses (over nvarchar(255)): the update is rolled back.
            File.WriteAllText(package, template.Replace("Kings", "Queens").Replace("Notice of Motion", new string('x', 300)));
            using (var ce = new System.Data.SqlServerCe.SqlCeConnection(Cs))
            using (var trigger = new System.Data.SqlServerCe.SqlCeCommand("CREATE TRIGGER DocNameSize BEFORE UPDATE ON Documents WHEN length(NEW.DocName) > 255 BEGIN SELECT RAISE(ABORT, 'data truncated'); END", ce))
            {
                ce.Open();
                // From here on, any Documents update whose DocName is longer than 255 characters
                // aborts, so the move is rolled back.
                trigger.ExecuteNonQuery();
                try
                {
                    UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("NY-moved.xml", package), "NY");
                    // After the rollback the path is unchanged and the file is still in place.
                    Assert.Equal(file, factory.GetDocumentPath("I1111aaaa2222bbbb", 3));
                    Assert.True(File.Exists(file));
                }
                finally
                {
                    trigger.CommandText = "DROP TRIGGER DocNameSize";
                    trigger.ExecuteNonQuery();
                    UpdateImplementer.DeleteJurisdiction("NY");
                }
            }
        }

        [Fact]
        public void FederalTemplateOfAStateAndTransactionalSampleAreFiledUnderTheirTopFolders()
        {
            var factory = Minerex.West.DraftingAssistant.DataAccess.DraftingDataFactory.CreateDuringInstall();
            Assert.True(factory.CreateDatabase());
            string federal = Path.Combine(Dir, "FE-template.xml"), transactional = Path.Combine(Dir, "T-sample.xml");
            // The template gets FE in place of ST and a publication name after the book ID. The
            // sample gets Transactional in place of S and a hierarchy whose first level is Leases.
            File.WriteAllText(federal, File.ReadAllText(Path.Combine(TestDir, "Data", "NY-template.xml")).Replace(">ST<", ">FE<")
                .Replace("</md.sourcepubid>", "</md.sourcepubid><md.pubname>NY Court Rules</md.pubname>")); // the block holds more than the book ID
            File.WriteAllText(transactional, File.ReadAllText(Path.Combine(TestDir, "Data", "NY-sample.xml")).Replace(">S<", ">Transactional<")
                .Replace("</metadata.block>", "</metadata.block><md.kr.hierarchy.block><md.kr.hierarchy level=\"1\">Leases</md.kr.hierarchy></md.kr.hierarchy.block>"));
            try
            {
                UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("FE-template.xml", federal), "NY");
                UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("T-sample.xml", transactional), LawType.Transactional);
                // "Supreme Court, Kings County" is split around the state:
                // Templates/Federal/Supreme Court/NY/Kings County. The transactional sample goes
                // to SampleDocs/<first hierarchy level>.
                Assert.Equal(Path.Combine("Templates", "Federal", "Supreme Court", "NY", "Kings County"), FolderOf("I1111aaaa2222bbbb"));
                Assert.Equal(Path.Combine("SampleDocs", "Leases"), FolderOf("I3333cccc4444dddd"));
                // The state's federal folders go with it, so the next update files the template under Templates again.
                UpdateImplementer.DeleteJurisdiction("NY");
                UpdateImplementer.ProcessZipStream(DraftingTestEnvironment.Package("FE-template.xml", federal), "NY");
                Assert.Contains("Notice of Motion", factory.GetTemplateTree(9, "Templates"));
                // A tree with no depth limit must equal the full tree.
                Assert.Equal(factory.GetTemplateTree(int.MaxValue, "Templates"), factory.GetFullTemplateTree("Templates"));
            }
            finally
            {
                UpdateImplementer.DeleteJurisdiction("NY");
            }
        }

        /// <summary>
        /// Two lookups: the document row gives FolderID, and that folder row gives Path. Rows[0]
        /// throws if either row is missing.
        /// </summary>
        private static string FolderOf(string docId)
        {
            var doc = DraftingUpdaterSQLCommands.SelectDocumentCmd;
            var folder = DraftingUpdaterSQLCommands.SelectFolderByIDCmd;
            using (var d = Connection().GetDataTable(doc.Key, WestDataUtils.ParseOutSqlParameters(doc.Value), new object[] { docId }.ToList()))
            using (var f = Connection().GetDataTable(folder.Key, WestDataUtils.ParseOutSqlParameters(folder.Value), new object[] { d.Rows[0]["FolderID"] }.ToList()))
                return (string)f.Rows[0]["Path"];
        }

        [Fact]
        public void ServiceManagerFetchesJurisdictionsAndMetadataFromTheService()
        {
            using (var sm = new ServiceManager())
            {
                // Status code 0 is the success expected from the token request.
                Assert.Equal(0, sm.CreateSamlToken("user", "password").ServiceStatus.StatusCode);
                // NY is the only jurisdiction folder under service, so it is the only permission.
                Assert.Equal(new[] { "NY" }, sm.GetJurisdictions().Permissions);
                // The metadata comes back as a zip. Its NY-rules.xml entry is the file copied at
                // startup, checked by a marker string.
                using (var zip = ZipFile.Read(sm.GetJurisdictionalMetadata(new RequestMetadata("NY"))))
                using (var xml = new MemoryStream())
                {
                    zip["NY-rules.xml"].Extract(xml);
                    Assert.Contains("da-validation-rules", Encoding.UTF8.GetString(xml.ToArray()));
                }
            }
        }

        [Fact]
        public void PackageThatIsNoZipIsRejected()
        {
            // Bytes that are no zip make DotNetZip throw ZipException, and ProcessZipStream lets
            // it through.
            Assert.Throws<ZipException>(() => UpdateImplementer.ProcessZipStream(new MemoryStream(Encoding.UTF8.GetBytes("not a zip")), LawType.State));
        }

        [Fact]
        public void SavedUpdaterConfigKeepsTheEncryptedConnectionString()
        {
            const System.Reflection.BindingFlags Static = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static;
            const System.Reflection.BindingFlags Instance = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            // Reflection reaches the non-public DUConfig type. Its _this field holds the loaded
            // instance, saved here and put back in finally.
            Type type = typeof(UpdateImplementer).Assembly.GetType("Minerex.West.DraftingUpdater.DataAccess.DUBusinessObjects.DUConfig");
            var loaded = type.GetField("_this", Static);
            object before = loaded.GetValue(null);
            string file = Path.Combine(Dir, "DUConfig.json"), json = File.ReadAllText(file);
            // The connection string encrypted with DES, the form the config file is expected to
            // hold.
            string stored = new Crypto.Crypto(Crypto.CryptoType.Des, Encoding.UTF8).Encrypt(Cs);
            try
            {
                // The escaped plain connection string in the file is swapped for the encrypted
                // one.
                File.WriteAllText(file, json.Replace(Cs.Replace("\\", "\\\\"), stored));
                // Clearing the cached instance makes Instance load again from the file.
                loaded.SetValue(null, null);
                object config = type.GetProperty("Instance", Static).GetValue(null);
                // The loaded property must give back the decrypted string.
                Assert.Equal(Cs, type.GetProperty("LocalConnectionString", Instance).GetValue(config));
                type.GetMethod("Save", Instance).Invoke(config, null);
                // Save must write the encrypted form. "\/" is turned back into "/" because a JSON
                // serializer may escape slashes.
                Assert.Contains(stored, File.ReadAllText(file).Replace("\\/", "/"));
            }
            finally
            {
                // The file and the cached instance are put back even on failure, so later tests
                // see the original config.
                File.WriteAllText(file, json);
                loaded.SetValue(null, before);
            }
        }
    }
}
