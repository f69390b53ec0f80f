/*
 * Exercises EditorWindow through its menus: loading and saving through file dialogs answered by
 * Ui, running a script and switching between output, tokens and source, selecting the token at a
 * script error, user plugins, formatting, help and the toolbar. Ui's callback receives each opened
 * form, and its answers queue supplies message box results.
 */
using System;
using System.IO;
using System.Windows.Forms;
using vallera.system;
using Xunit;

namespace tests
{
    /// <summary>
    /// The editor window's commands, each from its menu as a person picks it.
    /// </summary>
    public class EditorTests
    {
        /// <summary>
        /// A small program with CRLF line endings; running it prints "out1".
        /// </summary>
        private const string hello = "using System;\r\nnamespace N\r\n{\r\nclass C\r\n{\r\npublic static void Main()\r\n{\r\nConsole.WriteLine(\"out\" + 1);\r\n}\r\n}\r\n}\r\n";

        [Fact]
        public void LoadThenSaveRoundTripsAFile()
        {
            string source = Path.Combine(Path.GetTempPath(), "editor_source.css");
            string copy = Path.Combine(Path.GetTempPath(), "editor_copy.css");
            // The file is written with LF endings, yet Load must give back the CRLF text of hello.
            File.WriteAllText(source, hello.Replace("\r\n", "\n"));
            File.Delete(copy);
            using (EditorWindow w = new EditorWindow())
            using (Ui ui = new Ui(delegate(Form d) { Ui.ChooseFile(d, d.Text == "Open" ? source : copy); }))
            {
                // One callback answers both dialogs: the title "Open" gets source and any other
                // title gets copy.
                w.Click("Menu", "File", "Load");
                Assert.Equal(hello, w.Editor.Text);
                w.Click("Menu", "File", "Save");
                Assert.Equal(hello, File.ReadAllText(copy));
                w.Click("Menu", "File", "New");
                Assert.Equal("", w.Editor.Text);
            }
        }

        [Fact]
        public void RunKeepsTheConsoleForOutputAndSourceCodeComesBack()
        {
            using (EditorWindow w = new EditorWindow())
            {
                w.Editor.Text = hello;
                w.Click("Menu", "Debug", "Run");
                w.Click("Menu", "View", "Output");
                // The Output view shows the console text followed by HRTools.newLine.
                Assert.Equal("out1" + HRTools.newLine, w.Editor.Text);
                w.Click("Menu", "View", "Tokens");
                // The Tokens view lists one token per CRLF line.
                Assert.StartsWith("using\r\nSystem\r\n;\r\nnamespace\r\nN\r\n{\r\n", w.Editor.Text);
                w.Click("Menu", "View", "Source code");
                Assert.Equal(hello, w.Editor.Text);
            }
        }

        [Fact]
        public void ScriptErrorSelectsItsTokenUnlessCancelled()
        {
            string script = hello.Replace("\"out\" + 1", "\"out\" + missing");
            using (EditorWindow w = new EditorWindow())
            using (Ui ui = new Ui())
            {
                w.Editor.Text = script;
                w.Click("Menu", "Debug", "Run");
                // An undefined name makes Run select that token in the editor.
                Assert.Equal(script.IndexOf("missing"), w.Editor.SelectionStart);
                Assert.Equal("missing", w.Editor.SelectedText);

                w.Editor.Select(0, 0);
                // OK, then Cancel: with the second answer the selection is not made, so the caret
                // stays at 0 with nothing selected.
                ui.answers.Enqueue(DialogResult.OK);
                ui.answers.Enqueue(DialogResult.Cancel);
                w.Click("Menu", "Debug", "Run");
                Assert.Equal(0, w.Editor.SelectionLength);
            }
        }

        [Fact]
        public void UserPluginsListsTheScriptsAndRunsOne()
        {
            string shown = null;
            using (EditorWindow w = new EditorWindow())
            using (Ui ui = new Ui(delegate(Form f)
                {
                    shown = f.Text;
                    f.Close();
                }))
            {
                MenuItem plugins = Ui.Menu(w.form.Menu, "Menu", "Tools", "User plugins");
                // The submenu lists the scripts in this order, and clicking the first shows a form
                // titled Calculator.
                Assert.Equal(new[] { "Calculator", "ControlEditor" }, new[] { plugins.MenuItems[0].Text, plugins.MenuItems[1].Text });
                plugins.MenuItems[0].PerformClick();
                Assert.Equal("Calculator", shown);
            }
        }

        [Fact]
        public void FormatDocumentIndentsANestedBlock()
        {
            using (EditorWindow w = new EditorWindow())
            {
                // The indentation is uneven on purpose: formatting indents by two spaces per open
                // brace and pulls the over-indented closing brace back to its level.
                w.Editor.Text = "class C\r\n{\r\nvoid F()\r\n{\r\nif (true) { x(); }\r\n    }\r\n}";
                w.Click("Menu", "Edit", "Advanced", "Format document");
                Assert.Equal("class C\r\n{\r\n  void F()\r\n  {\r\n    if (true) { x(); }\r\n  }\r\n}", w.Editor.Text);
            }
        }

        [Fact]
        public void HelpAboutManualIndexAndToolbar()
        {
            int types = 0;
            using (EditorWindow w = new EditorWindow())
            using (Ui ui = new Ui(delegate(Form f)
                {
                    types = ((ListBox)f.Controls[0]).Items.IndexOf("System.Windows.Forms.Form");
                    f.Close();
                }))
            {
                w.Click("Menu", "Help", "About");
                Assert.Equal("About: " + w.form.Text + " " + HRTools.pelranoDllVersion, ui.messages[0]);
                w.Click("Menu", "Help", w.form.Text + " Manual");
                Assert.Contains("Debug > Run", ui.messages[1]);
                w.Click("Menu", "Help", "MS.NET2CF Index");
                Assert.True(types >= 0);

                // Hiding the toolbar detaches the picture box's container from the form; showing
                // it again reattaches the container with its image and ticks the menu item.
                PictureBox load = Ui.Find<PictureBox>(w.form, "pbLoad");
                MenuItem toolbar = Ui.Menu(w.form.Menu, "Menu", "View", "Toolbar");
                toolbar.PerformClick();
                Assert.Null(load.Parent.Parent);
                Assert.False(toolbar.Checked);
                toolbar.PerformClick();
                Assert.NotNull(load.Parent.Parent);
                Assert.NotNull(load.Image);
                Assert.True(toolbar.Checked);
            }
        }

        [Fact]
        public void CloseClosesTheWindow()
        {
            EditorWindow w = new EditorWindow();
            // Close must leave the form not visible.
            w.Click("Close");
            Assert.False(w.form.Visible);
        }
    }
}
