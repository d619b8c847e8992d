using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Minerex.West.DraftingAssistant.DataAccess;
using Minerex.West.DraftingAssistant.DataAccess.UI;
using Xunit;

namespace DraftingAssistant.Tests
{
    /// <summary>Each dialog of the façade opened once (under Xvfb in CI) through the member that shows it, then cancelled.</summary>
    public class DialogTests
    {
        private readonly List<string> _shown = new List<string>();

        // Cancels every dialog as soon as it is up, noting its title.
        private T Cancelling<T>(Func<T> show)
        {
            // Runs on Application.Idle, which fires once the modal loop is waiting, so the dialog
            // is already up. ToList takes a snapshot, so the loop never walks OpenForms while a
            // cancelled form is leaving it. Setting DialogResult ends ShowDialog with Cancel.
            EventHandler idle = (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f.Modal).ToList())
                {
                    _shown.Add(f.Text);
                    f.DialogResult = DialogResult.Cancel;
                }
            };
            Application.Idle += idle;
            // The handler is removed in finally, even when show throws, so it never cancels a
            // dialog from a later call.
            try { return show(); } finally { Application.Idle -= idle; }
        }

        // A new licence check, as a new host starts with (a cancelled one stays cancelled).
        private static void NewLicenceCheck()
        {
            // The Licensing type is not public, so it is found by name and built through its
            // non-public constructor (the true argument).
            Activator.CreateInstance(typeof(DraftingDataFactory).Assembly.GetType("Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects.Licensing"), true);
        }

        /// <summary>
        /// xUnit makes a new instance for each test, so every test starts with its own licence
        /// check.
        /// </summary>
        public DialogTests() { NewLicenceCheck(); }

        [Fact]
        public void PreferenceTheStoreCantReadIsMissingToTheLicenceCheck()
        {
            DraftingTestEnvironment.Prepare();
            string file = Path.Combine(DraftingTestEnvironment.Dir, "User", "Minerex West", "DraftingAssistant", "preferences.xml");
            string undecryptable = File.ReadAllText(file).Replace("<key name=\"DraftingAssistant\">",
                "<key name=\"DraftingAssistant\"><value name=\"RLCD\" encrypted=\"true\">AAAA</value>");
            // A stored value that will not decrypt and a file that is not XML must both lead to
            // activation. A new licence check before each case keeps the first cancellation from
            // carrying over.
            foreach (string text in new[] { undecryptable, "not XML" })
            {
                File.WriteAllText(file, text);
                NewLicenceCheck();
                Assert.Null(Cancelling(() => DraftingDataFactory.Create()));
            }
            // One activation dialog per case, so the same title appears twice.
            Assert.Equal(new[] { "License Activation", "License Activation" }, _shown);
        }

        [Fact]
        public void EveryDialogOpensAndCancels()
        {
            DraftingTestEnvironment.Prepare();
            var key = Minerex.West.Welvolia.Configuration.PreferencesXmlStore.GetXmlStore("DraftingAssistant")
                .OpenProductKey(Minerex.West.Welvolia.Configuration.PreferenceCategory.Personal, "Product_Settings/DraftingAssistant");
            key.SetValue("NativeAppChoiceText", "-1");
            // Word accepts only .doc and .docx here, so a.wpd below is unsupported and
            // CheckSupportedDocTypes asks the user.
            key.SetValue("SupportedDocTypesWord", ".doc|.docx");
            DraftingDataFactory factory = DraftingDataFactory.CreateDuringInstall();
            factory.CreateDatabase();
            factory.InitializeUser();
            string root = System.Text.RegularExpressions.Regex.Match(factory.GetFolder(factory.GetUserFolderRoot() + Path.DirectorySeparatorChar, 1), "\"ID\":\"([^\"]+)\"").Groups[1].Value;
            string folder = factory.CreateFolder("Dialogs", root, 1, true, true);
            File.WriteAllText(Path.Combine(DraftingTestEnvironment.Dir, "d.txt"), "d");
            string doc = factory.ImportDocument("d.txt", DraftingTestEnvironment.Dir, folder, 2, true);

            // An old last-check date sends the licence to the server again, which refuses it.
            key.SetValue("RLCD", "01/01/2020 00:00:00");
            // Titles are recorded in the order shown, so this call puts both licence dialogs at
            // the head of _shown.
            Assert.Null(Cancelling(() => DraftingDataFactory.Create()));
            Assert.Equal(NativeAppChoice.CANCEL, Cancelling(() => factory.CheckSupportedDocTypes("Word", "a.wpd")));
            Assert.Equal(DialogResult.Cancel, Cancelling(() => factory.CreateFileReplaceDlg(doc, folder)));
            Assert.Equal(DialogResult.Cancel, Cancelling(() => factory.CreateFolderReplaceDlg(folder)));
            // ShowOnePassDialog returns nothing, so the lambda returns 0 to fit Func<T>.
            Cancelling(() => { factory.ShowOnePassDialog(); return 0; });
            foreach (Form form in new Form[] { factory.CreateImportOptions(), factory.CreatePreferences(), factory.CreateProperties(),
                factory.CreateSaveToDA("Save"), factory.CreateImportUtility("Import") })
                Assert.Equal(DialogResult.Cancel, Cancelling(() => form.ShowDialog()));
            Assert.Equal(new[] { "License Validation", "License Activation", "Drafting Assistant", "Replace File", "Replace Folder", "OnePass",
                "Import Options", "Preferences", "Properties", "Save to Drafting Assistant", "Import Utility" }, _shown);
            factory.DeleteFolder(folder, 2);
        }
    }
}
