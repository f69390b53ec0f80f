/*
 * xUnit tests that feed C# source to CsInterpretor and check what the scripts do. Scripts come
 * from three places: they are wrapped around a method body, inserted into the plug-in editor from
 * a menu, or read from a plugin file. Console output is captured for checking. Ui's timer answers
 * each message box as it opens and records its caption and text, and hands the scripts' own forms
 * to a delegate that fills in fields, clicks buttons and closes the form.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using csinterpretor;
using Xunit;

namespace tests
{
    public class InterpreterTests
    {
        private static string Script(string body, string members = "")
        {
            return ("using System;\nusing System.Windows.Forms;\nnamespace N\n{\nclass C\n{\n" + members +
                "public static void Main()\n{\n" + body + "\n}\n}\n}\n").Replace("\n", "\r\n");
        }

        /// <summary>
        /// Opens the plug-in editor window, picks Menu &gt; Insert code &gt; menuItem, and returns
        /// the text the menu item left in the editor box; disposing the window closes it.
        /// </summary>
        private static string Snippet(string menuItem)
        {
            using (EditorWindow w = new EditorWindow())
            {
                w.Click("Menu", "Insert code", menuItem);
                return w.Editor.Text;
            }
        }

        private static string Output(string script)
        {
            bool ok = false;
            // Ui.Console swaps Console.Out for a synchronized StringWriter only while Run
            // executes, so output from another thread is not captured here.
            string output = Ui.Console(delegate { ok = new CsInterpretor(script).Run(); });
            Assert.True(ok);
            return output.Trim();
        }

        [Fact]
        public void HelloWorldMessageSnippetShowsHelloWorld()
        {
            string script = Snippet("Hello world message");
            using (Ui ui = new Ui())
            {
                Assert.True(new CsInterpretor(script).Run());
                // The caption comes before the colon, so this expects one message box with an
                // empty caption and the text "Hello world".
                Assert.Equal(new[] { ": Hello world" }, ui.messages);
            }
        }

        [Fact]
        public void HelloWorldFormSnippetShowsItsFormAndRunsTheClickHandler()
        {
            string script = Snippet("Hello world form");
            string title = null;
            int controls = 0;
            using (Ui ui = new Ui(delegate(Form f)
                {
                    title = f.Text;
                    controls = f.Controls.Count;
                    ((Button)f.Controls[1]).PerformClick();
                    f.Close();
                }))
            {
                Assert.True(new CsInterpretor(script).Run());
                Assert.Equal("Hello world", title);
                Assert.Equal(2, controls);
                Assert.Equal(new[] { "Hi: Hello world ! " }, ui.messages);
            }
        }

        [Fact]
        public void CalculatorComputesEachOperationAndRejectsText()
        {
            // Loads the host settings before the plugin file is read by a relative path.
            Ui.Init();
            string script = File.ReadAllText("plugins/Calculator.css");
            string[] results = new string[6];
            using (Ui ui = new Ui(delegate(Form f)
                {
                    TextBox val1 = (TextBox)f.Controls[3], val2 = (TextBox)f.Controls[4], result = (TextBox)f.Controls[7];
                    ComboBox oper = (ComboBox)f.Controls[5];
                    Button calculate = (Button)f.Controls[6];
                    val1.Text = "7";
                    val2.Text = "2";
                    for (int i = 0; i < 5; i++)
                    {
                        oper.SelectedIndex = i;
                        calculate.PerformClick();
                        results[i] = result.Text;
                    }
                    val1.Text = "abc";
                    calculate.PerformClick();
                    results[5] = result.Text;
                    f.Close();
                }))
            {
                Assert.True(new CsInterpretor(script).Run());
                // With 7 and 2, the five operators yield 9, 5, 14, 3.5 and 1. The sum, difference,
                // product, quotient and remainder give those values. With "abc" the result box
                // keeps the last value, 1.
                Assert.Equal(new[] { "9", "5", "14", "3.5", "1", "1" }, results);
                // Seven message boxes in all; only the first one, the launch notice, and the last
                // one, the numeric-data error, are checked by text.
                Assert.Equal(7, ui.messages.Count);
                Assert.Equal("Information: Launching \"evaluation... Click OK", ui.messages[0]);
                Assert.Equal("Error: Please enter numeric data", ui.messages[6]);
            }
        }

        [Fact]
        public void FunctionStartedOnAThreadRuns()
        {
            string script = Script("new System.Threading.Thread(new System.Threading.ThreadStart(work)).Start();",
                "static void work()\n{\nConsole.WriteLine(\"worked\");\n}\n");
            StringWriter writer = new StringWriter();
            TextWriter old = Console.Out;
            // The worker thread writes after Run may already have returned, so the writer is
            // synchronized. The loop polls for up to 100 × 50 ms = 5 s.
            Console.SetOut(TextWriter.Synchronized(writer));
            try
            {
                Assert.True(new CsInterpretor(script).Run());
                for (int i = 0; i < 100 && !writer.ToString().Contains("worked"); i++) Thread.Sleep(50);
            }
            finally
            {
                Console.SetOut(old);
            }
            string output = writer.ToString();
            Assert.Contains("worked", output);
        }

        [Fact]
        public void ErrorNamesLineAndColumnAndKeepsTheTokenUnlessCancelled()
        {
            string script = Script("int a = 1;\n    a = b + 1;");
            using (Ui ui = new Ui())
            {
                CsInterpretor interpretor = new CsInterpretor(script);
                Assert.False(interpretor.Run());
                Assert.Equal("Compile time error: Unknown name b", ui.messages[0]);
                Assert.StartsWith("Compile time error: Compile error at line=10 column=9 ", ui.messages[1]);
                Assert.Equal(script.IndexOf("b + 1"), interpretor.errorTokenPos);
                Assert.Equal(1, interpretor.errorTokenLength);
            }
            using (Ui ui = new Ui())
            {
                // The answers are used in order: the first message box gets OK and the second gets
                // Cancel. After that Cancel, no token position is kept, so both fields are -1.
                ui.answers.Enqueue(DialogResult.OK);
                ui.answers.Enqueue(DialogResult.Cancel);
                CsInterpretor interpretor = new CsInterpretor(Script("Console.WriteLine(\"x\";"));
                Assert.False(interpretor.Run());
                Assert.Equal("Compile time error: Missing ')'", ui.messages[0]);
                Assert.Equal(-1, interpretor.errorTokenPos);
                Assert.Equal(-1, interpretor.errorTokenLength);
            }
            string other = "class D\n{\npublic static void Hook(Button b)\n{\nb.Click += new EventHandler(Fail);\n}\n" +
                "public static void Start()\n{\nnew System.Threading.Thread(new System.Threading.ThreadStart(Work)).Start();\n}\n" +
                "static void Fail(object sender, EventArgs e)\n{\nint x = y;\n}\nstatic void Work()\n{\nint x = z;\n}\n}\n}\n";
            using (Ui ui = new Ui())
            {
                // Replaces the three closing braces of Main, C and the namespace with two braces.
                // The spliced text then adds class D and closes the namespace itself.
                CsInterpretor interpretor = new CsInterpretor(Script("Button b = new Button();\nD.Hook(b);\nb.PerformClick();\nD.Start();")
                    .Replace("}\r\n}\r\n}\r\n", "}\r\n}\r\n" + other.Replace("\n", "\r\n")));
                // Run succeeds because the unknown names are only in the click handler and the
                // thread body. Their errors arrive after Run returns.
                Assert.True(interpretor.Run());
                for (int i = 0; i < 100 && ui.messages.Count < 4; i++)
                {
                    // Pumping messages lets the Ui timer tick and dismiss the boxes. The loop
                    // waits up to 5 s for four messages.
                    Application.DoEvents();
                    Thread.Sleep(50);
                }
                Assert.Contains("Compile time error: Unknown name y", ui.messages);
                Assert.Contains("Compile time error: Unknown name z", ui.messages);
                Assert.Equal("N.C", interpretor.currentScope.fullName);
            }
        }

        [Fact]
        public void OperatorsFollowTheOperandTypes()
        {
            // Traced by C# rules: 7/2 is integer 3, -7/2 truncates to -3 and 'a'+1 is the int 98.
            // "a"+1+2 concatenates left to right while 1+2+"a" adds first. String == compares
            // values, and a flags enum prints as "Top, Left".
            Assert.Equal("3|3.5|3.5|1|a12|3a|-3|98|5|True|False|Top, Left",
                Output(Script("Console.WriteLine((7/2) + \"|\" + (7.0/2) + \"|\" + (7F/2) + \"|\" + (7%3) + \"|\" + (\"a\" + 1 + 2)" +
                    " + \"|\" + (1 + 2 + \"a\") + \"|\" + (-7/2) + \"|\" + ('a' + 1) + \"|\" + (2.5F * 2) + \"|\" + (\"ab\" == \"a\" + \"b\")" +
                    " + \"|\" + (1 > 2 || !(2 >= 2)) + \"|\" + (AnchorStyles.Top | AnchorStyles.Left));")));
        }

        [Fact]
        public void OverloadsFollowTheArgumentTypesAndParamsTakeTheRest()
        {
            // Math.Max(2, 3.5) must take the double overload to give 3.5. Split's params char[]
            // takes both separators, so "a,b;c" gives 3 parts.
            Assert.Equal("3|3.5|3|1-x|2.5",
                Output(Script("Console.WriteLine(Math.Max(2, 3) + \"|\" + Math.Max(2, 3.5) + \"|\" + \"a,b;c\".Split(',', ';').Length" +
                    " + \"|\" + String.Format(\"{0}-{1}\", 1, \"x\") + \"|\" + Math.Abs(-2.5F));")));
        }

        [Fact]
        public void InstanceFieldsArePerObjectAndStaticOnesShared()
        {
            string members = "static int total = 0;\nint mine = 0;\npublic void Add(int n)\n{\nmine += n;\ntotal += n;\n}\n" +
                "public int Mine()\n{\nreturn mine;\n}\n";
            // a adds 2 and 4 and b adds 3. That gives mine values of 6 and 3, while the shared
            // total reaches 9.
            Assert.Equal("6 3 9", Output(Script("C a = new C();\nC b = new C();\na.Add(2);\nb.Add(3);\na.Add(4);\n" +
                "Console.WriteLine(a.Mine() + \" \" + b.Mine() + \" \" + total);", members)));
            using (Ui ui = new Ui())
            {
                // Main is static, so naming the instance field mine in it must fail to compile.
                Assert.False(new CsInterpretor(Script("Console.WriteLine(mine);", members)).Run());
                Assert.Equal("Compile time error: Unknown name mine", ui.messages[0]);
            }
        }
    
        [Fact]
        public void StringEscapesAndALastLineComment()
        {
            using (new Ui())
            {
                Assert.Equal("C:\\dir\\n|say \"hi\"|a\\",
                    Output(Script("Console.WriteLine(\"C:\\\\dir\\\\n\" + \"|say \\\"hi\\\"|\" + \"a\\\\\");") + "// last line"));
            }
        }

        [Fact]
        public void ArraysSwitchGenericsAndCharEscapes()
        {
            string members = "static int size = 3;\nstatic string[] names = {\"a\", \"b\"};\nstatic bool[] flags = new bool[size];\n";
            string body = "int[] n = new int[] {4, 5};\nstring r = \"\";\nfor (int i = 0; i < 3; i++)\n{\nswitch (i)\n{\n" +
                "case 0:\n{\nr += \"zero\";\nbreak;\n}\ncase 1:\ncase 2:\nr += \"+\" + i;\nbreak;\n}\n}\n" +
                "System.Collections.Generic.Dictionary<string, int[]> d = new System.Collections.Generic.Dictionary<string, int[]>();\n" +
                "d[\"k\"] = n;\nd[\"k\"][1] += 10;\n" +
                "Console.WriteLine(r + \"|\" + names[1] + flags.Length + flags[2] + \"|\" + n[1] + \"|\" + \"a^b\".Split('^')[1] + '\\\\' + ' ' + '\\'');";
            // i=0 gives "zero"; the empty case 1 shares case 2's code, giving "+1+2". flags has
            // size 3 and defaults to False. d["k"] holds the same array as n, so n[1] becomes 5 +
            // 10 = 15.
            Assert.Equal("zero+1+2|b3False|15|b\\ '", Output(Script(body, members)));
        }
    }
}
