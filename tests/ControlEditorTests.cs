/*
 * Drives the ControlEditor script through its own windows, as a user would. Run reads
 * plugins/ControlEditor.css and runs it in a CsInterpretor. Through the callback given to Ui, Run
 * hands the form titled "Control Editor" to the test's work and every other form to the handler
 * stored in windows under that form's title. Helpers such as Add, DesignWithMenu and Code fill
 * fields and click buttons and menus by control name. The fields ui, editorForm, failure and done
 * carry results from the callback back to Run. A handler must be in windows before the step that
 * opens its window, since the dictionary indexer throws for an unknown title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using csinterpretor;
using Xunit;

namespace tests
{
    /// <summary>
    /// Runs 002_ControlEditor as the editor's User plugins entry does and works its window as a
    /// person would.
    /// </summary>
    public class ControlEditorTests
    {
        /// <summary>
        /// Set in Run; tests read shown message texts from its messages list and queue dialog
        /// results in its answers queue.
        /// </summary>
        private Ui ui;
        /// <summary>
        /// The editor's main form, set before work runs; C, Click and MenuClick all search it.
        /// </summary>
        private Form editorForm;
        /// <summary>
        /// Exception thrown by work inside the window callback, held here and rethrown by Run once
        /// the script returns.
        /// </summary>
        private Exception failure;
        /// <summary>
        /// Set only when work completes, so Run's check fails if the editor window never opened.
        /// </summary>
        private bool done;
        /// <summary>
        /// Handlers for the editor's other windows, keyed by form title; an entry can be replaced
        /// between steps, as the Save As and Open handlers are.
        /// </summary>
        private Dictionary<string, Action<Form>> windows = new Dictionary<string, Action<Form>>();

        /// <summary>
        /// Finds a control of type T by name in the editor form and fails the test at once if it is
        /// missing.
        /// </summary>
        private T C<T>(string name) where T : Control
        {
            T c = Ui.Find<T>(editorForm, name);
            Assert.NotNull(c);
            return c;
        }

        private void Click(string button)
        {
            C<Button>(button).PerformClick();
        }

        /// <summary>
        /// Walks the editor form's main menu by item texts and clicks the last item in the path.
        /// </summary>
        private void MenuClick(params string[] path)
        {
            Ui.Menu(editorForm.Menu, path).PerformClick();
        }

        /// <summary>
        /// Adds a control of type with New, then Add; returns the proposed name.
        /// </summary>
        private string Add(string type, string location, string size, string text)
        {
            ComboBox choice = C<ComboBox>("cChoix");
            // IndexOf gives -1 for a type the combo box lacks, which leaves no type chosen.
            choice.SelectedIndex = choice.Items.IndexOf(type);
            // New proposes a name in tName; it is read before the other fields are filled and is
            // returned, so callers can check names such as form1 or button1.
            Click("bNew");
            string name = C<TextBox>("tName").Text;
            C<TextBox>("tLoc").Text = location;
            C<TextBox>("tSize").Text = size;
            C<TextBox>("tText").Text = text;
            // If the editor refuses the input, as with a non-numeric location, the proposed name
            // is still returned even though nothing was added to cAjout.
            Click("bAjout");
            return name;
        }

        /// <summary>
        /// The items of cAjout, the controls added so far, in order.
        /// </summary>
        private List<string> Names()
        {
            List<string> names = new List<string>();
            foreach (object o in C<ComboBox>("cAjout").Items) names.Add(o.ToString());
            return names;
        }

        /// <summary>
        /// Runs the script; work runs in its main window, which is closed after it.
        /// </summary>
        private void Run(Action work)
        {
            Ui.Init();
            // Converts every line ending to CRLF: CRLF first becomes LF, then every LF becomes
            // CRLF, so a file with either style reads the same; replacing LF alone would double
            // the existing CRs.
            string script = File.ReadAllText("plugins/ControlEditor.css").Replace("\r\n", "\n").Replace("\n", "\r\n");
            using (ui = new Ui(delegate(Form f)
                {
                    // The main window is recognised by its title; any other form goes to the
                    // handler stored under its own title.
                    if (f.Text == "Control Editor")
                    {
                        editorForm = f;
                        try
                        {
                            work();
                            done = true;
                        }
                        catch (Exception e)
                        {
                            failure = e;
                        }
                        // Closes the window on both paths, after done or failure has been
                        // recorded.
                        f.Close();
                    }
                    else
                    {
                        windows[f.Text](f);
                    }
                }))
            {
                // The script's result must be true; a failure inside the window is checked only
                // after this.
                Assert.True(new CsInterpretor(script).Run());
            }
            // Wraps the window's failure so its message stays visible and its stack is kept as the
            // inner exception.
            if (failure != null) throw new Exception("In the window: " + failure.Message, failure);
            Assert.True(done);
        }

        /// <summary>
        /// A click on a check box or picture box, as the mouse gives it.
        /// </summary>
        private void RaiseClick(Control c)
        {
            // Calls the protected Control.OnClick through reflection, because CheckBox and
            // PictureBox have no public PerformClick; this raises Click as a mouse click would.
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(c, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Designs a form with a button (Click event) and a menu File > Open > Recent, Help.
        /// </summary>
        private void DesignWithMenu(string formText)
        {
            Add("Form", "", "", formText);
            // Index 1 chooses the event for the button added next; the generated code later shows
            // it as button1_Click.
            C<ComboBox>("cEven").SelectedIndex = 1;
            Add("Button", "10,20", "80,24", "OK");
            // Registered before the menu click that opens Menu Editor. It adds top items File and
            // Help, then Open under item 0 (File), then Recent under Open, and confirms with Ok.
            windows["Menu Editor"] = delegate(Form f)
                {
                    Ui.Find<TextBox>(f, "tMenu1").Text = "File,Help";
                    Ui.Find<Button>(f, "bGo").PerformClick();
                    Ui.Find<ComboBox>(f, "cMenu").SelectedIndex = 0;
                    Ui.Find<TextBox>(f, "tMenu2").Text = "Open";
                    Ui.Find<Button>(f, "bGo2").PerformClick();
                    Ui.Find<ComboBox>(f, "cMenu2").SelectedIndex = 0;
                    Ui.Find<TextBox>(f, "tMenu3").Text = "Recent";
                    Ui.Find<Button>(f, "bGo3").PerformClick();
                    Ui.Menu(f.Menu, "Ok").PerformClick();
                };
            MenuClick("Edit", "Menu");
        }

        /// <summary>
        /// Two ListViews sharing a column name, the first with no size.
        /// </summary>
        private void AddListViews()
        {
            // The first ListView has no size; both use the column name "Name", and the generated
            // form still places each at its own location.
            Add("ListView", "0,50", "", "Name,Size");
            Add("ListView", "0,90", "100,40", "Name");
        }

        /// <summary>
        /// The text of the code window that the menu path opens.
        /// </summary>
        private string Code(params string[] path)
        {
            // Stays null if no Code Editor window opens.
            string code = null;
            windows["Code Editor"] = delegate(Form f)
                {
                    // Control 0 of the Code Editor holds the generated text.
                    code = f.Controls[0].Text;
                    f.Close();
                };
            MenuClick(path);
            return code;
        }

        private string TempFile(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), "controleditor_" + name);
            // File.Delete does nothing for a missing file, so every test starts with no output
            // left at the path.
            File.Delete(path);
            return path;
        }

        /// <summary>
        /// Runs generated code; returns its main form's controls, menu and title as text.
        /// </summary>
        private string RunGenerated(string code)
        {
            string shown = null;
            using (Ui generated = new Ui(delegate(Form f)
                {
                    // Reads the title and the first item at each of three menu levels, for example
                    // "Generated|File>Open>Recent"; this needs a menu at least three levels deep.
                    shown = f.Text + "|" + f.Menu.MenuItems[0].Text + ">" + f.Menu.MenuItems[0].MenuItems[0].Text + ">" +
                        f.Menu.MenuItems[0].MenuItems[0].MenuItems[0].Text;
                    // Each control appends "|Type name text location", in the form's control
                    // order.
                    foreach (Control c in f.Controls) shown += "|" + c.GetType().Name + " " + c.Name + " " + c.Text + " " + c.Location;
                    f.Close();
                }))
            {
                Assert.True(new CsInterpretor(code).Run());
            }
            return shown;
        }

        [Fact]
        public void DesignAddEditModifyTrash()
        {
            Run(delegate
                {
                    // With nothing designed yet, Rename and Edit must show no message.
                    Click("bRen");
                    Click("bEdit");
                    Assert.Empty(ui.messages);
                    // Proposed names are the lower-cased type followed by a counter: form1, then
                    // button1.
                    Assert.Equal("form1", Add("Form", "", "", "My form"));
                    Assert.Equal("button1", Add("Button", "10,20", "80,24", "OK"));
                    Assert.Equal(new[] { "form1", "button1" }, Names());

                    // A non-numeric location is refused with a warning, and nothing is added, so
                    // the count stays at 2.
                    Add("Label", "abc", "", "x");
                    Assert.Contains("Warning !: You must entry two numbers at Location X,Y", ui.messages);
                    Assert.Equal(2, Names().Count);

                    // Index 1 is button1; Edit loads its stored name and location back into the
                    // fields.
                    C<ComboBox>("cAjout").SelectedIndex = 1;
                    Click("bEdit");
                    Assert.Equal("button1", C<TextBox>("tName").Text);
                    Assert.Equal("10,20", C<TextBox>("tLoc").Text);

                    C<TextBox>("tName").Text = "okButton";
                    // The queued Yes answers the rename confirmation, which is the last message
                    // shown.
                    ui.answers.Enqueue(DialogResult.Yes);
                    Click("bRen");
                    Assert.StartsWith("Warning...: Do you want to rename the control button1", ui.messages[ui.messages.Count - 1]);
                    Assert.Equal(new[] { "form1", "okButton" }, Names());

                    // Yes confirms trashing the selected okButton, which leaves only form1.
                    ui.answers.Enqueue(DialogResult.Yes);
                    Click("bTrash");
                    Assert.Equal(new[] { "form1" }, Names());
                });
        }

        [Fact]
        public void PanelDockAnchorStyleFontColourTabsAndCheckBoxesGoIntoTheRecord()
        {
            Run(delegate
                {
                    Add("Form", "", "", "F");
                    // Page names replace spaces with underscores and are listed after a blank
                    // entry in cList.
                    Add("TabControl", "0,0", "100,100", "Page A,Page B");
                    Assert.Equal(new[] { " ", "Page_A", "Page_B" }, Items(C<ComboBox>("cList")));
                    Add("Panel", "0,0", "50,50", "");
                    // Ticking the Panel check box puts the panel's name, panel1, in its text.
                    RaiseClick(C<CheckBox>("Panelchecked"));
                    Assert.Equal("panel1", C<CheckBox>("Panelchecked").Text);

                    // Index 4 makes a Button, named button1 below; its dock, anchor, style, font
                    // and colour choices are checked again after a reload.
                    C<ComboBox>("cChoix").SelectedIndex = 4;
                    Click("bNew");
                    C<TextBox>("tLoc").Text = "1,2";
                    // A chosen picture turns Red and an unchosen one Gray. Dock top followed by
                    // dock bottom leaves only bottom chosen, while anchors top and right both stay
                    // chosen, as the later checks show.
                    RaiseClick(C<PictureBox>("dockT"));
                    RaiseClick(C<PictureBox>("dockB"));
                    RaiseClick(C<PictureBox>("anchorT"));
                    RaiseClick(C<PictureBox>("anchorR"));
                    // Bold and underline turn Violet when set; italic is untouched and stays
                    // LightGray.
                    Click("bgras");
                    Click("bsurline");
                    C<ComboBox>("cFont").SelectedIndex = 1;
                    C<ComboBox>("cFontHeight").SelectedIndex = 3;
                    C<ComboBox>("cFcolor").SelectedIndex = 5;
                    RaiseClick(C<CheckBox>("Opchecked"));
                    Click("bAjout");

                    // Clear Form empties the fields and turns the pictures Gray, so the Red and
                    // Violet seen after Edit can only come from the stored record.
                    MenuClick("Edit", "Clear Form");
                    Assert.Equal("", C<TextBox>("tName").Text);
                    Assert.Equal(System.Drawing.Color.Gray, C<PictureBox>("dockB").BackColor);
                    // Index 3 is button1, after form1, tabcontrol1 and panel1.
                    C<ComboBox>("cAjout").SelectedIndex = 3;
                    Click("bEdit");
                    Assert.Equal("button1", C<TextBox>("tName").Text);
                    Assert.Equal(System.Drawing.Color.Gray, C<PictureBox>("dockT").BackColor);
                    Assert.Equal(System.Drawing.Color.Red, C<PictureBox>("dockB").BackColor);
                    Assert.Equal(System.Drawing.Color.Red, C<PictureBox>("anchorT").BackColor);
                    Assert.Equal(System.Drawing.Color.Gray, C<PictureBox>("anchorB").BackColor);
                    Assert.Equal(System.Drawing.Color.Red, C<PictureBox>("anchorR").BackColor);
                    Assert.Equal(System.Drawing.Color.Violet, C<Button>("bgras").BackColor);
                    Assert.Equal(System.Drawing.Color.LightGray, C<Button>("bitalique").BackColor);
                    Assert.Equal(System.Drawing.Color.Violet, C<Button>("bsurline").BackColor);
                    Assert.Equal(1, C<ComboBox>("cFont").SelectedIndex);
                    Assert.Equal(3, C<ComboBox>("cFontHeight").SelectedIndex);
                    Assert.Equal(5, C<ComboBox>("cFcolor").SelectedIndex);
                    Assert.True(C<CheckBox>("Opchecked").Checked);
                    Assert.Equal("panel1", C<CheckBox>("Panelchecked").Text);

                    // Init program forgets every designed control.
                    MenuClick("Edit", "Init program");
                    Assert.Empty(Names());
                });
        }

        private static string[] Items(ComboBox box)
        {
            List<string> items = new List<string>();
            foreach (object o in box.Items) items.Add(o.ToString());
            return items.ToArray();
        }

        [Fact]
        public void VisuShowsTheDesignedControlsWhereTheyWerePlaced()
        {
            string shown = null;
            Run(delegate
                {
                    DesignWithMenu("Preview");
                    AddListViews();
                    windows["Preview"] = delegate(Form f)
                        {
                            // Controls[0] is the button, the first control added after the form.
                            Control b = f.Controls[0];
                            shown = f.Menu.MenuItems[0].MenuItems[0].MenuItems[0].Text + " " + b.GetType().Name + " " + b.Text + " " + b.Location + " " + b.Size;
                            f.Close();
                        };
                    MenuClick("Visu");
                });
            Assert.Equal("Recent Button OK {X=10,Y=20} {Width=80, Height=24}", shown);
        }

        [Fact]
        public void CodeAndCodeVgaGenerateTheDesignSelectAndSaveIt()
        {
            string path = TempFile("code.css");
            string code = null, vga = null, selected = null;
            Run(delegate
                {
                    DesignWithMenu("Coded");
                    code = Code("Edit", "Code");
                    // Code VGA doubles positions and sizes: 10,20 becomes 20,40 and 80,24 becomes
                    // 160,48.
                    vga = Code("Edit", "Code VGA");
                    // Third opening of the code window: Select must select the whole text, and
                    // Save must write exactly that text.
                    windows["Code Editor"] = delegate(Form f)
                        {
                            Ui.Menu(f.Menu, "Select").PerformClick();
                            selected = ((TextBox)f.Controls[0]).SelectedText;
                            // Registered inside the handler, just before the Save click that opens
                            // the dialog.
                            windows["Save As"] = delegate(Form d) { Ui.ChooseFile(d, path); };
                            Ui.Menu(f.Menu, "Save").PerformClick();
                            f.Close();
                        };
                    MenuClick("Edit", "Code");
                });
            Assert.Contains("button1.Location = new System.Drawing.Point(10,20);", code);
            Assert.Contains("button1.Size = new System.Drawing.Size(80,24);", code);
            Assert.Contains("button1.Location = new System.Drawing.Point(20,40);", vga);
            Assert.Contains("button1.Size = new System.Drawing.Size(160,48);", vga);
            Assert.Equal(code, selected);
            Assert.Equal(code, File.ReadAllText(path));
        }

        [Fact]
        public void MenuEditorItemsGoIntoTheGeneratedCode()
        {
            string code = null;
            Run(delegate
                {
                    DesignWithMenu("Menus");
                    code = Code("Edit", "Code");
                });
            // Each item's variable joins its parent path (File, FileOpen, FileOpenRecent), and
            // each handler is named after the form's menu and the item.
            Assert.Contains("form1menu.MenuItems.Add(File);", code);
            Assert.Contains("File.MenuItems.Add(FileOpen);", code);
            Assert.Contains("FileOpen.MenuItems.Add(FileOpenRecent);", code);
            Assert.Contains("static void form1menu_FileOpenRecent(System.Object sender, System.EventArgs e)", code);
        }

        [Fact]
        public void SavedDesignsLoadBackAndBuildIntoOneProject()
        {
            string first = TempFile("first.txt"), second = TempFile("second.txt");
            string code = null;
            Run(delegate
                {
                    DesignWithMenu("First");
                    // After Load, cList must be rebuilt from the saved tab pages.
                    Add("TabControl", "0,40", "100,100", "Page A,Page B");
                    windows["Save As"] = delegate(Form d) { Ui.ChooseFile(d, first); };
                    MenuClick("Edit", "Save");
                    MenuClick("Edit", "Init program");
                    Add("Form", "", "", "Second");
                    Add("Label", "5,5", "50,20", "Hello");
                    windows["Save As"] = delegate(Form d) { Ui.ChooseFile(d, second); };
                    MenuClick("Edit", "Save");

                    // Loading the first file replaces the second design in the editor.
                    windows["Open"] = delegate(Form d) { Ui.ChooseFile(d, first); };
                    MenuClick("Edit", "Load");
                    Assert.Equal(new[] { "form1", "button1", "tabcontrol1" }, Names());
                    Assert.Equal(new[] { " ", "Page_A", "Page_B" }, Items(C<ComboBox>("cList")));

                    // The first bselect click gets the first file from the Open handler set before
                    // the menu click; the handler is then switched, so the second click gets the
                    // second file, and bbuild shows the combined code.
                    windows["Build project"] = delegate(Form f)
                        {
                            Ui.Find<Button>(f, "bselect").PerformClick();
                            windows["Open"] = delegate(Form d) { Ui.ChooseFile(d, second); };
                            Ui.Find<Button>(f, "bselect").PerformClick();
                            windows["Code Editor"] = delegate(Form c)
                                {
                                    code = c.Controls[0].Text;
                                    c.Close();
                                };
                            Ui.Find<Button>(f, "bbuild").PerformClick();
                            f.Close();
                        };
                    windows["Open"] = delegate(Form d) { Ui.ChooseFile(d, first); };
                    MenuClick("Edit", "Project");
                    // Building leaves the editor holding the first design, so its code has no
                    // label.
                    Assert.DoesNotContain("Hello", Code("Edit", "Code"));
                });
            Assert.Contains("button1.Text=\"OK\";", code);
            Assert.Contains("label1.Text=\"Hello\";", code);
            // Splitting on the declaration gives 2 pieces, which means the tab control appears
            // exactly once in the combined code.
            Assert.Equal(2, code.Split(new[] { "TabControl tabcontrol1 " }, StringSplitOptions.None).Length);
        }

        [Fact]
        public void AboutNamesTheProgram()
        {
            Run(delegate { MenuClick("About"); });
            Assert.StartsWith(": Control Editor v3.3 QVGA", ui.messages[0]);
        }

        [Fact]
        public void GeneratedCodeRunsAndShowsTheDesignedForm()
        {
            string code = null;
            Run(delegate
                {
                    DesignWithMenu("Generated");
                    AddListViews();
                    // Index 5 makes a TextBox, named textbox1; cEven index 11 wires it to KeyDown,
                    // as the checks on the code show.
                    C<ComboBox>("cChoix").SelectedIndex = 5;
                    Click("bNew");
                    C<TextBox>("tLoc").Text = "0,140";
                    RaiseClick(C<PictureBox>("anchorT"));
                    RaiseClick(C<PictureBox>("anchorR"));
                    C<ComboBox>("cEven").SelectedIndex = 11;
                    Click("bAjout");
                    code = Code("Edit", "Code");
                });
            Assert.Contains("button1.Click += new System.EventHandler(button1_Click);", code);
            Assert.Contains("textbox1.KeyDown += new System.Windows.Forms.KeyEventHandler(textbox1_KeyDown);", code);
            // Both ListViews keep their own locations, and the empty text shows as a double space.
            Assert.Equal("Generated|File>Open>Recent|Button button1 OK {X=10,Y=20}|ListView listview1  {X=0,Y=50}|" +
                "ListView listview2  {X=0,Y=90}|TextBox textbox1 Name {X=0,Y=140}", RunGenerated(code));
        }
    }
}
