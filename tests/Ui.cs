using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using vallera.system;

namespace tests
{
    /// <summary>
    /// Plays the user at modal windows: a WinForms Timer, started before the call, answers each
    /// message box (OK unless answers says otherwise) and hands any other modal form to onForm.
    /// </summary>
    public class Ui : IDisposable
    {
        public List<string> messages = new List<string>();
        public Queue<DialogResult> answers = new Queue<DialogResult>();
        public Action<Form> onForm;
        private Timer timer = new Timer();
        private List<Form> handled = new List<Form>();
        private Control invoker = new Control();
        private DateTime start = DateTime.Now;

        public Ui(Action<Form> formHandler = null)
        {
            onForm = formHandler;
            invoker.CreateControl();
            timer.Interval = 50;
            timer.Tick += Tick;
            timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            Form top = null;
            foreach (Form f in Application.OpenForms)
            {
                if (f.Modal && f.Visible) top = f;
            }
            if (top == null) return;
            if (top.GetType().Name == "MessageBoxForm")
            {
                FieldInfo text = top.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                messages.Add(top.Text + ": " + text.GetValue(top));
                top.DialogResult = answers.Count > 0 ? answers.Dequeue() : DialogResult.OK;
            }
            else if (DateTime.Now - start > TimeSpan.FromSeconds(60) || onForm == null)
            {
                top.Close();
            }
            else if (!handled.Contains(top))
            {
                // Run outside Tick, so message boxes the handler opens get their own ticks.
                handled.Add(top);
                Form form = top;
                invoker.BeginInvoke((MethodInvoker)delegate
                    {
                        onForm(form);
                        handled.Remove(form);
                    });
            }
        }

        public void Dispose()
        {
            timer.Stop();
            timer.Dispose();
            invoker.Dispose();
        }

        /// <summary>
        /// The control named name anywhere in c.
        /// </summary>
        public static T Find<T>(Control c, string name) where T : Control
        {
            foreach (Control child in c.Controls)
            {
                if (child.Name == name && child is T) return (T)child;
                T found = Find<T>(child, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>
        /// Types path as the file name of an open or save dialog and presses its button.
        /// </summary>
        public static void ChooseFile(Form dialog, string path)
        {
            foreach (Control c in dialog.Controls)
            {
                if (c.GetType() == typeof(ComboBox) && !c.Text.Contains("*")) c.Text = path;
            }
            foreach (Control c in dialog.Controls)
            {
                if (c is Button && (c.Text == "Open" || c.Text == "Save")) ((Button)c).PerformClick();
            }
        }

        public static MenuItem Menu(Menu menu, params string[] path)
        {
            foreach (MenuItem item in menu.MenuItems)
            {
                if (item.Text.Trim() != path[0]) continue;
                if (path.Length == 1) return item;
                string[] rest = new string[path.Length - 1];
                Array.Copy(path, 1, rest, 0, rest.Length);
                return Menu(item, rest);
            }
            throw new ArgumentException("No menu item " + string.Join(" > ", path));
        }

        /// <summary>
        /// Settings from the runtime folder beside vallera.dll, as the host starts.
        /// </summary>
        public static void Init()
        {
            HRAppCtrl.Init(new string[0], null);
        }

        /// <summary>
        /// Runs action with the console captured; returns what was written.
        /// </summary>
        public static string Console(Action action)
        {
            TextWriter old = System.Console.Out;
            StringWriter writer = new StringWriter();
            System.Console.SetOut(TextWriter.Synchronized(writer));
            try
            {
                action();
            }
            finally
            {
                System.Console.SetOut(old);
            }
            return writer.ToString();
        }
    }

    /// <summary>
    /// The plug-in's editor window, loaded from the plugins folder as the host loads it.
    /// </summary>
    public class EditorWindow : IDisposable
    {
        public Form form;

        public EditorWindow()
        {
            Ui.Init();
            string name = HRTools.GetAllPlugins(1)[0];
            Assembly plugin = HRTools.GetPlugin(name + ".DLL");
            form = (Form)Activator.CreateInstance(plugin.GetType(HRTools.GetNSName(name) + ".GUI", true));
            form.Show();
        }

        public TextBox Editor
        {
            get { return Ui.Find<TextBox>(form, "editor"); }
        }

        public void Click(params string[] path)
        {
            Ui.Menu(form.Menu, path).PerformClick();
        }

        public void Dispose()
        {
            form.Close();
        }
    }
}
