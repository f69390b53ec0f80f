/*
 * Uses the element store through HRElementFactoryImpl and HRTransactionWS on real files. The first
 * construction makes a scratch root holding a config.xml whose elements and attachments folders
 * lie under that root, while meta, plugins and icons point at the build output. Each test then
 * reinitialises HRAppCtrl from that file, turns on connected mode and takes the factory. Each test
 * uses a corp of its own, so elements made by other tests stay out of its searches. Car creates,
 * fills and saves one element and returns its UI string, from which HRTools.GetIDFromUI and
 * GetINFromUI take parts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using vallera.element_manager;
using vallera.system;
using Xunit;

namespace tests
{
    /// <summary>
    /// The element store from a caller's side, on real files in a scratch folder named by its own
    /// config (-confFile); each test keeps to a corp of its own.
    /// </summary>
    public class ElementStoreTests
    {
        /// <summary>
        /// Static, so the scratch root and config are made once and shared by every test instance
        /// xUnit creates.
        /// </summary>
        private static string conf;
        private static string root;
        private const string user = "tester";

        private HRElementFactoryImpl factory;

        public ElementStoreTests()
        {
            if (conf == null)
            {
                // Ends in a slash because the paths below are joined by plain concatenation.
                root = Path.Combine(Path.GetTempPath(), "vallera_store_" + Guid.NewGuid().ToString("N")) + "/";
                Directory.CreateDirectory(root);
                string bin = Path.GetDirectoryName(typeof(HRConfig).Assembly.Location) + "/";
                conf = root + "config.xml";
                File.WriteAllText(conf, "<Root><metaElementsFolder>" + bin + "meta/</metaElementsFolder><elementsFolder>" + root +
                    "elements/</elementsFolder><attachmentsFolder>" + root + "attachments/</attachmentsFolder><pluginsFolder>" + bin +
                    "plugins/</pluginsFolder><iconesFolder>" + bin + "icons/</iconesFolder><defaultFont>Tahoma</defaultFont>" +
                    "<defaultFontSize>8</defaultFontSize></Root>");
            }
            // Runs for every test, because the settings test points HRConfig at other configs.
            HRAppCtrl.Init(new string[] { "-confFile", conf }, null);
            HRConfig.connected = true;
            factory = HRElementFactoryImpl.GetInstance();
        }

        /// <summary>
        /// Loads the state last saved under the UI; tests take a fresh object after each save to
        /// see what was stored.
        /// </summary>
        private HRElementImpl Element(string ui)
        {
            return new HRElementImpl(factory.GetElementUI(ui));
        }

        private string Car(string corp, string model)
        {
            // The final argument is null here and in SaveElementUI; the transaction test passes
            // undone.Get() in that position.
            string ui = factory.CreateElement("Car", user, corp, null);
            HRElementImpl car = Element(ui);
            car.SetEntryValueAt("HRE/Car/Model", model);
            factory.SaveElementUI(user, ui, car.SerialiseHRElementImpl(), null);
            return ui;
        }

        [Fact]
        public void SettingsComeFromTheInstallRootOrTheConfFile()
        {
            string bin = Path.GetDirectoryName(typeof(HRConfig).Assembly.Location) + Path.DirectorySeparatorChar;
            // With no arguments, settings come from the install root, which is the assembly's
            // folder.
            HRAppCtrl.Init(new string[0], null);
            Assert.Equal(bin, HRConfig.installRoot);
            Assert.Equal(bin + "plugins/", HRConfig.pluginsFolder);
            Assert.Equal("8", HRConfig.defaultFontSize);
            // A config file that does not exist raises HRException.
            Assert.Throws<HRException>(delegate { HRAppCtrl.Init(new string[] { "-confFile", root + "missing.xml" }, null); });
            HRAppCtrl.Init(new string[] { "-confFile", conf }, null);
            Assert.Equal(root + "elements/", HRConfig.elementsFolder);
        }

        [Fact]
        public void CreateInstantiatesCommonTemplateAndCustomisation()
        {
            string first = factory.CreateElement("Car", user, "create", null);
            string second = factory.CreateElement("Car", user, "create", null);
            // Consecutive creations get consecutive IDs, all above 1000.
            Assert.Equal(HRTools.GetIDFromUI(first) + 1, HRTools.GetIDFromUI(second));
            Assert.True(HRTools.GetIDFromUI(first) > 1000);
            HRElementImpl car = Element(first);
            // Common entries are filled from the UI (the name, HRID_ plus the ID, and the corp),
            // while Seats takes the template default of 4.
            Assert.Equal(HRTools.GetINFromUI(first), car.GetEntryValueAt("HRE/Common/Name"));
            Assert.Equal("HRID_" + HRTools.GetIDFromUI(first), car.GetEntryValueAt("HRE/Common/ElementID"));
            Assert.Equal("create", car.GetEntryValueAt("HRE/Common/Corp"));
            Assert.Equal("4", car.GetEntryValueAt("HRE/Car/Seats"));

            // A Customisation whose BaseMeta is Car adds its entries to new Car instances of the
            // same corp only; othercorp gets none, so ContainsEntry returns -1.
            string custo = factory.CreateElement("Customisation", user, "create", null);
            HRElementImpl c = Element(custo);
            c.SetEntryValueAt("HRE/Customisation/BaseMeta", "Car");
            c.AddEntry("HRE/Customisation", null, "Colour", "ws");
            c.SetEntryValueAt("HRE/Customisation/Colour", "red");
            factory.SaveElementUI(user, custo, c.SerialiseHRElementImpl(), null);
            HRElementImpl custom = new HRElementImpl(factory.Instantiate("Car", user, "create"));
            Assert.Equal("red", custom.GetEntryValueAt("HRE/Customisation/Colour"));
            HRElementImpl other = new HRElementImpl(factory.Instantiate("Car", user, "othercorp"));
            Assert.Equal(-1, other.ContainsEntry("HRE/Customisation/Colour"));
        }

        [Fact]
        public void EntriesCheckTheirTypeAndListsFollowTheTemplate()
        {
            HRElementImpl car = Element(factory.CreateElement("Car", user, "entries", null));
            // Each pair breaks its entry's type and must throw. The accepted forms follow: a
            // decimal, a number with a unit in parentheses, a year range, and a reference. Owner
            // refuses an empty value while Maker accepts one.
            string[][] refused = {
                new[] { "HRE/Car/Serial", "1" }, new[] { "HRE/Car/Model", "" }, new[] { "HRE/Car/Seats", "x" },
                new[] { "HRE/Car/Power", "fast" }, new[] { "HRE/Car/Price", "3" }, new[] { "HRE/Car/Years", "2000" },
                new[] { "HRE/Car/Owner", "" }, new[] { "HRE/Car/Maker", "x" } };
            foreach (string[] r in refused)
            {
                Assert.Throws<HRException>(delegate { car.SetEntryValueAt(r[0], r[1]); });
            }
            car.SetEntryValueAt("HRE/Car/Power", "1.5");
            car.SetEntryValueAt("HRE/Car/Price", "3.5(EUR)");
            car.SetEntryValueAt("HRE/Car/Years", "2001-2004");
            car.SetEntryValueAt("HRE/Car/Owner", "Bob(Person_1)");
            car.SetEntryValueAt("HRE/Car/Maker", "");
            Assert.Equal("3.5(EUR)", car.GetEntryValueAt("HRE/Car/Price"));
            // RemapLNs replaces a value found in the first array with the value at the same
            // position in the second.
            car.RemapLNs(new[] { "Bob(Person_1)" }, new[] { "Bob(Person_9)" });
            Assert.Equal("Bob(Person_9)", car.GetEntryValueAt("HRE/Car/Owner"));
            Assert.Equal("", car.GetEntryValueAt("HRE/Car/Maker"));

            // Count 3 builds entries up to Wheel2 from the template defaults; count 1 removes
            // Wheel1, so numbering starts at 0.
            car.SetEntryValueAt("HRE/Car/WheelList", "3");
            Assert.Equal("3", car.GetEntryValueAt("HRE/Car/WheelList"));
            Assert.Equal("any", car.GetAttributeValueAt("HRE/Car/WheelList/Wheel2", "side"));
            Assert.Equal("rs", car.GetAttributeValueAt("HRE/Car/WheelList/Wheel2", "t"));
            Assert.Equal("15", car.GetEntryValueAt("HRE/Car/WheelList/Wheel2/Size"));
            car.SetEntryValueAt("HRE/Car/WheelList", "1");
            Assert.Equal(-1, car.ContainsEntry("HRE/Car/WheelList/Wheel1"));

            car.SetAttributeValueAt("HRE/Car/Model", "unit", "none", true);
            Assert.Equal("none", car.GetAttributeValueAt("HRE/Car/Model", "unit"));
            car.AddEntry("HRE/Car", null, "Note", "ws");
            car.SetEntryValueAt("HRE/Car/Note", "n");
            Assert.Equal("n", car.GetEntryValueAt("HRE/Car/Note"));
            car.SuppressEntry("HRE/Car/Note");
            Assert.Equal(-1, car.ContainsEntry("HRE/Car/Note"));
        }

        [Fact]
        public void SaveKeepsHistoryAndRollbackDeleteHistoryUndoIt()
        {
            string ui = Car("history", "A");
            HRElementImpl car = Element(ui);
            // The first save is revision 1 and records History0, with "none" as the model.
            Assert.Equal(1, car.GetRevision());
            Assert.Equal("none", car.GetEntryValueAt("HRE/History0/HRE/Car/Model"));
            car.SetEntryValueAt("HRE/Car/Model", "B");
            factory.SaveElementUI(user, ui, car.SerialiseHRElementImpl(), null);
            car = Element(ui);
            // The second save adds History1 and raises the revision to 2.
            Assert.Equal(2, car.GetNbHistories());
            Assert.Equal(2, car.GetRevision());

            // History1 holds the values from before the second save, so rolling back restores
            // model A.
            factory.RollbackElementUI(user, ui, "HRE/History1", null);
            Assert.Equal("A", Element(ui).GetEntryValueAt("HRE/Car/Model"));

            car = Element(ui);
            // After DeleteHistory with 0, no history remains.
            car.DeleteHistory(user, 0);
            Assert.Equal(0, car.GetNbHistories());
            car = Element(ui);
            car.SetEntryValueAt("HRE/Common/Name", "Renamed");
            factory.SaveElementUI(user, ui, car.SerialiseHRElementImpl(), null);
            // Search results are "Name(IN)" strings, so the new name shows up in them.
            Assert.Equal(new[] { "Renamed(" + HRTools.GetINFromUI(ui) + ")" },
                factory.GetElementFilesContainingEntryUI2(new[] { "Car" }, new string[0][], "history"));

            string gone = Car("history", "C");
            // Rolling back to History0, the state at creation, deletes the element file and drops
            // the element from searches.
            factory.RollbackElementUI(user, gone, "HRE/History0", null);
            Assert.False(File.Exists(HRConfig.elementsFolder + HRTools.GetINFromUI(gone) + ".xml"));
            Assert.Empty(factory.GetElementFilesContainingEntryUI2(null, new[] { new[] { "HRE/Car/Model", "C" } }, "history"));
        }

        [Fact]
        public void SearchesByMetaCategoriesEntriesAndCorpAncestors()
        {
            string a = Car("search", "Alpha one");
            string b = Car("search/sub", "Beta");
            string c = Car("search", "alpha two");
            HRElementImpl cat = Element(c);
            cat.SetEntryValueAt("HRE/Common/Categories", "fast;red");
            factory.SaveElementUI(user, c, cat.SerialiseHRElementImpl(), null);

            // A query includes elements of sub-corps: "search" finds b from "search/sub". A query
            // from "search/other" finds ancestor elements a and c but not the sibling's b.
            Assert.Equal(new[] { a, b, c }, factory.GetElementFilesFromMetaUI("Car", "search"));
            Assert.Equal(new[] { a, c }, factory.GetElementFilesFromMetaUI("Car", "search/other"));
            // Only c was given the category red.
            Assert.Equal(new[] { c }, factory.GetElementFilesFromMetaUICategories(new[] { "Car", "red" }, "search"));
            Assert.Equal(new[] { b }, factory.GetElementFilesContainingEntryUI2(new[] { "Car" }, new[] { new[] { "HRE/Car/Model", "Beta" } }, "search"));
            // The pattern must match the whole value: "^Al.*e$" fits "Alpha one" but not "alpha
            // two".
            Assert.Equal(new[] { a }, factory.GetElementFilesContainingEntryUI2RegEx(new[] { "Car" }, new[] { new[] { "HRE/Car/Model", "^Al.*e$" } }, "search"));
            // Intuitive search ignores case and matches part of the value, so "ALPHA" finds both
            // alpha models.
            Assert.Equal(new[] { a, c }, factory.GetElementFilesContainingEntryUI2Intuitive(new[] { "Car" }, new[] { new[] { "HRE/Car/Model", "ALPHA" } }, "search"));
            // A value with an unmatched "(" finds nothing and raises no error.
            Assert.Empty(factory.GetElementFilesContainingEntryUI2(new[] { "Car" }, new[] { new[] { "HRE/Car/Model", "Beta (" } }, "search"));
        }

        [Fact]
        public void LinksFindTheOtherEnd()
        {
            string a = Car("links", "A"), b = Car("links", "B"), c = Car("links", "C");
            factory.CreateLink1to1Element(a, b, "pair", user, "links", null);
            factory.CreateLink1to1Element(b, c, "pair", user, "links", null);
            Assert.Equal(new[] { HRTools.GetINFromUI(b) }, factory.GetElementFilesLinkedTo(a, "pair"));
            // A link is found from either end: b is linked to both a and c.
            Assert.Equal(new[] { HRTools.GetINFromUI(a), HRTools.GetINFromUI(c) }, factory.GetElementFilesLinkedTo(b, "pair"));
            Assert.Empty(factory.GetElementFilesLinkedTo(a, "other"));
            // Three cars plus two link elements make 5.
            Assert.Equal(5, factory.GetElementFilesContainingEntryUI2(new[] { "Link1to1", "Car" }, new string[0][], "links").Length);
        }

        [Fact]
        public void AttachmentsAddGetListDeleteAndStayInTheirFolder()
        {
            factory.AddAttachment("photo.att", new byte[] { 1, 2, 3 });
            Assert.Equal(new byte[] { 1, 2, 3 }, factory.GetAttachment("photo.att"));
            Assert.Contains("photo.att", factory.GetAllAttachmentNames());
            factory.DeleteAttachment("photo.att");
            Assert.DoesNotContain("photo.att", factory.GetAllAttachmentNames());
            // A name that leads out of the attachments folder is refused, and no file is written
            // beside the root.
            Assert.Throws<HRException>(delegate { factory.AddAttachment("../outside.att", new byte[] { 1 }); });
            Assert.False(File.Exists(root + "outside.att"));
        }

        [Fact]
        public void TransactionCommitKeepsAndRollbackUndoes()
        {
            HRTransactionWS kept = new HRTransactionWS(user);
            // Get returns the transaction's own ID.
            Assert.True(kept.IsSameID(kept.Get()));
            string k = kept.CreateElement("Car", user, "transaction");
            HRElementImpl car = Element(k);
            car.SetEntryValueAt("HRE/Car/Model", "Kept");
            kept.SaveElem(car, user);
            kept.Commit();
            Assert.Equal("Kept", Element(k).GetEntryValueAt("HRE/Car/Model"));

            HRTransactionWS undone = new HRTransactionWS(user);
            car = Element(k);
            car.SetEntryValueAt("HRE/Car/Model", "Changed");
            undone.SaveElem(car, user);
            string created = undone.CreateElement("Car", user, "transaction");
            // Rollback undoes both the save and the creation and closes the transaction.
            undone.Rollback();
            Assert.Equal("Kept", Element(k).GetEntryValueAt("HRE/Car/Model"));
            Assert.False(File.Exists(HRConfig.elementsFolder + HRTools.GetINFromUI(created) + ".xml"));
            Assert.True(undone.IsClosed());

            car = Element(k);
            car.SetEntryValueAt("HRE/Car/Model", "Again");
            factory.SaveElementUI(user, k, car.SerialiseHRElementImpl(), null);
            int histories = Element(k).GetNbHistories();
            // Saving with the closed transaction's ID still stores the element and adds one
            // history.
            factory.SaveElementUI(user, k, Element(k).SerialiseHRElementImpl(), undone.Get());
            Assert.Equal(histories + 1, Element(k).GetNbHistories());
        }

        [Fact]
        public void DataUpdateStepsOldElementsToTheCurrentVersion()
        {
            // The first run in a new corp returns 1 and creates one DataUpdate marker.
            Assert.Equal(1, HRDBUpdate.PerformUpdate(user, "update"));
            Assert.Single(factory.GetElementFilesFromMetaUI("DataUpdate", "update"));

            string ui = factory.CreateElement("Car", user, "update", null);
            HRElementImpl old = Element(ui);
            // Makes an old element, with no Status entry and version 1, written straight to its
            // file.
            old.SuppressEntry("HRE/Common/Status");
            old.SetAttributeValueAt("HRE/Common", "version", "1", false);
            old.SaveExport(HRConfig.elementsFolder + HRTools.GetINFromUI(ui) + ".xml");
            string marker = factory.GetElementFilesFromMetaUI("DataUpdate", "update")[0];
            HRElementImpl m = Element(marker);
            // Sets the marker back to version 0 so an update is needed again.
            m.SetAttributeValueAt("HRE/DataUpdate", "version", "0", false);
            m.SaveExport(HRConfig.elementsFolder + HRTools.GetINFromUI(marker) + ".xml");

            // This run returns 0 and brings the element to version 3 with an empty Status entry.
            Assert.Equal(0, HRDBUpdate.PerformUpdate(user, "update"));
            HRElementImpl updated = Element(ui);
            Assert.Equal("3", updated.GetAttributeValueAt("HRE/Common", "version"));
            Assert.Equal("", updated.GetEntryValueAt("HRE/Common/Status"));
            int version = -1;
            Assert.False(HRDBUpdate.IsUpdateNeeded("DataUpdate", ref version, user, "update"));

            string broken = factory.CreateElement("Car", user, "updatefails", null);
            HRElementImpl unknown = Element(broken);
            // No update step exists for version 7, so the update throws and the corp still needs
            // updating.
            unknown.SetAttributeValueAt("HRE/Common", "version", "7", false);
            unknown.SaveExport(HRConfig.elementsFolder + HRTools.GetINFromUI(broken) + ".xml");
            Assert.ThrowsAny<Exception>(delegate { HRDBUpdate.PerformUpdate(user, "updatefails"); });
            Assert.True(HRDBUpdate.IsUpdateNeeded("DataUpdate", ref version, user, "updatefails"));
        }

        [Fact]
        public void WrappersAnswerTheSameConnectedOrNot()
        {
            string ui = Car("wrapper", "W");
            List<string> answers = new List<string>();
            // Each pass answers through HRTools' wrappers: connected goes through the HRSupportWS
            // class, otherwise direct. Both result strings must be equal.
            foreach (bool connected in new[] { true, false })
            {
                HRConfig.connected = connected;
                answers.Add(string.Join(",", HRTools.GetHRElemFactoryWS().GetElementFilesFromMetaUI("Car", "wrapper")) + "|" +
                    new HRElementImpl(HRTools.GetHRElemFactoryWS().GetElementUI(ui)).GetEntryValueAt("HRE/Car/Model") + "|" +
                    string.Join(",", HRTools.GetHRSupportWS().LoadPlugins(1)) + "|" + HRTools.GetHRSupportWS().GetServerDLLVersion() + "|" +
                    HRTools.GetHRSupportWS().IsUsingDB() + "|" + Array.IndexOf(HRTools.GetHRSupportWS().GetAllCorps(), "wrapper") + "|" +
                    string.Join(",", HRTools.GetHRSupportWS().GetEnabledPlugins(user, "wrapper", "")));
            }
            // Restores connected mode, which the rest of this test instance expects.
            HRConfig.connected = true;
            Assert.Equal(answers[0], answers[1]);
            Assert.StartsWith(ui + "|W|css_plugin_pelrano_dll_version163|_pelrano_dll_version163|False|", answers[0]);
        }

        [Fact]
        public void ToolsResolveScriptTypesAndStyleForms()
        {
            // Adding the namespace lets the bare name Button resolve.
            HRTools.usings.Add("System.Windows.Forms");
            Assert.Equal(typeof(int), HRTools.GetType("int"));
            Assert.Equal(typeof(string[]), HRTools.GetType("string[]"));
            Assert.Equal(typeof(Button), HRTools.GetType("Button"));
            Assert.Equal(typeof(Environment.SpecialFolder), HRTools.GetType("System.Environment.SpecialFolder"));
            Assert.Null(HRTools.GetType("NoSuchType"));
            string userDlls = HRConfig.installRoot + "UserDLLs";
            Directory.CreateDirectory(userDlls);
            File.WriteAllText(userDlls + "/notes.txt", "not an assembly");
            // Clears the cached assembly list through reflection, so the scan runs again while
            // UserDLLs holds a file that is not an assembly; Label must still resolve.
            typeof(HRTools).GetField("availableAssembliesStr", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            try
            {
                Assert.Equal(typeof(Label), HRTools.GetType("Label"));
            }
            finally
            {
                Directory.Delete(userDlls, true);
            }

            Form f = new Form();
            Label l = new Label();
            l.Location = new System.Drawing.Point(5, 5);
            f.Controls.Add(l);
            // ConfigureGUI moves the label from Y 5 to 4 and gives it the form's back colour and
            // an 8-point font.
            HRTools.ConfigureGUI(f);
            Assert.Equal(4, l.Location.Y);
            Assert.Equal(f.BackColor, l.BackColor);
            Assert.Equal(8, (int)l.Font.Size);

            // Loads the first plugin's DLL and checks that its GUI form's title equals the
            // plugin's UI name.
            Assembly plugin = HRTools.GetPlugin(HRTools.GetAllPlugins(1)[0] + ".DLL");
            using (Form gui = (Form)Activator.CreateInstance(plugin.GetType(HRTools.GetNSName(plugin.GetName().Name) + ".GUI", true)))
            {
                Assert.Equal(gui.Text, HRTools.GetPluginUIName(plugin));
            }
        }
    }
}
