using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using csinterpretor;
using vallera.system;

namespace css_plugin
{
  /// <summary>
  /// The plug-in's editor window: GUI_base with the file, run, view and help work, and one "User
  /// plugins" entry per script in the plugins folder.
  /// </summary>
  public class GUI : css_plugin.presentation.GUI_base {

    /// <summary>
    /// The script while Tokens or Output is shown; null while the editor holds the script.
    /// </summary>
    private string script = null;
    private string output = "";

    public GUI() {
      string[] files = FileIO.GetFileIO().GetFiles(HRConfig.pluginsFolder, "css");
      Array.Sort(files);
      foreach (string file in files)
      {
        MenuItem item = new MenuItem(HRTools.GetFileWithoutExtensionAndPath(file));
        string path = file;
        item.Click += delegate { RunScript(WithNewLines(File.ReadAllText(path)), false); };
        userPlugins.MenuItems.Add(item);
      }
    }

    /// <summary>
    /// Puts the script back in the editor when Tokens or Output is shown.
    /// </summary>
    private void ShowScript()
    {
      if (script == null) return;
      editor.Text = script;
      editor.ReadOnly = false;
      script = null;
    }

    private void ShowView(string text)
    {
      if (script == null) script = editor.Text;
      editor.Text = text;
      editor.ReadOnly = true;
    }

    private static string WithNewLines(string text)
    {
      return text.Replace("\r\n", "\n").Replace("\n", HRTools.newLine);
    }

    protected override void hrLoad_Click(object sender, EventArgs e)
    {
      OpenFileDialog dlg = new OpenFileDialog();
      dlg.Filter = "C# scripts (*.css)|*.css";
      if (dlg.ShowDialog() != DialogResult.OK) return;
      ShowScript();
      editor.Text = WithNewLines(File.ReadAllText(dlg.FileName));
    }

    protected override void hrSave_Click(object sender, EventArgs e)
    {
      ShowScript();
      SaveFileDialog dlg = new SaveFileDialog();
      dlg.Filter = "C# scripts (*.css)|*.css";
      if (dlg.ShowDialog() != DialogResult.OK) return;
      File.WriteAllText(dlg.FileName, editor.Text);
    }

    protected override void hrRun_Click(object sender, EventArgs e)
    {
      ShowScript();
      string text = WithNewLines(editor.Text);
      if (text != editor.Text) editor.Text = text;
      RunScript(text, true);
    }

    /// <summary>
    /// Runs a script, keeping what it writes to the console for View > Output; on a script error
    /// the token is selected in the editor, unless the user cancelled.
    /// </summary>
    private void RunScript(string text, bool inEditor)
    {
      CsInterpretor interpretor = new CsInterpretor(text);
      StringWriter writer = new StringWriter();
      TextWriter console = Console.Out;
      Console.SetOut(TextWriter.Synchronized(writer));
      try
      {
        interpretor.Run();
      }
      finally
      {
        Console.SetOut(console);
        output = writer.ToString();
      }
      if (interpretor.errorTokenPos >= 0 && inEditor)
      {
        editor.Select(interpretor.errorTokenPos, interpretor.errorTokenLength);
        editor.Focus();
        editor.ScrollToCaret();
      }
    }

    protected override void menuExit_Click(object sender, System.EventArgs e)
    {
      Close();
    }

    protected override void menuViewScript_Click(object sender, System.EventArgs e)
    {
      ShowScript();
    }

    protected override void menuViewInterp_Click(object sender, System.EventArgs e)
    {
      ShowScript();
      Tokeniser tokeniser = new Tokeniser(WithNewLines(editor.Text).Replace('\t', ' '));
      tokeniser.Tokenise(false);
      string text = "";
      for (int i = 0; i < tokeniser.GetNbTokens(); i++)
      {
        if (tokeniser.GetTokenAt(i) != " ") text += tokeniser.GetTokenAt(i) + HRTools.newLine;
      }
      ShowView(text);
    }

    protected override void menuViewOutput_Click(object sender, System.EventArgs e)
    {
      ShowScript();
      ShowView(WithNewLines(output));
    }

    /// <summary>
    /// Lists the public types that scripts can use, from the assemblies HRTools.GetAssemblies
    /// names.
    /// </summary>
    protected override void menuViewInspector_Click(object sender, System.EventArgs e)
    {
      ListBox types = new ListBox();
      types.Dock = DockStyle.Fill;
      foreach (string name in HRTools.GetAssemblies())
      {
        foreach (Type t in Assembly.Load(name).GetExportedTypes())
        {
          types.Items.Add(t.FullName);
        }
      }
      Form index = new Form();
      index.Text = "MS.NET2CF Index";
      index.Size = this.Size;
      index.Controls.Add(types);
      index.ShowDialog();
    }

    protected override void menuAbout_Click(object sender, System.EventArgs e)
    {
      MessageBox.Show(Text + " " + HRTools.pelranoDllVersion, "About");
    }

    protected override void menuHelpManual_Click(object sender, System.EventArgs e)
    {
      string nl = HRTools.newLine;
      MessageBox.Show(
        "File: New, Load and Save a script (*.css)." + nl +
        "Edit: Undo, Cut, Copy, Paste, Select all; Advanced > Format document indents by braces." + nl +
        "Insert code: ready-made blocks; the Hello world ones run as they are." + nl +
        "View: Source code, Tokens, Output of the last run, Toolbar." + nl +
        "Debug > Run: runs the script's static Main; an error is selected in the editor." + nl +
        "Tools > User plugins: runs a script of the plugins folder." + nl +
        "Help: About, this manual, MS.NET2CF Index of the types scripts can use.",
        "Manual");
    }

    /// <summary>
    /// Re-indents every line by its depth in braces, two spaces a level as the inserted snippets
    /// are.
    /// </summary>
    protected override void menuEditAdvancedFormatDocument_Click(object sender, System.EventArgs e)
    {
      ShowScript();
      string[] lines = editor.Text.Replace("\r\n", "\n").Split('\n');
      int level = 0;
      for (int i = 0; i < lines.Length; i++)
      {
        string line = lines[i].Trim();
        int opens = line.Split('{').Length - 1;
        int closes = line.Split('}').Length - 1;
        int lineLevel = line.StartsWith("}") ? level - 1 : level;
        lines[i] = line.Length == 0 ? "" : new string(' ', 2 * Math.Max(lineLevel, 0)) + line;
        level = Math.Max(level + opens - closes, 0);
      }
      editor.Text = string.Join(HRTools.newLine, lines);
    }
  }
}
