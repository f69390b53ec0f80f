using System;
using System.Windows.Forms;

namespace vallera.system
{
    /// <summary>
    /// Tells the user: a message box, an OK/Cancel question, and a status line on standard output.
    /// </summary>
    public class HRLogger
    {
        public static void GUIInfo(string message, string title)
        {
            MessageBox.Show(message, title);
        }

        public static bool GUIQuestion(string message, string title)
        {
            return MessageBox.Show(message, title, MessageBoxButtons.OKCancel) == DialogResult.OK;
        }

        public static void DisplayStatus(string text, int percent)
        {
            Console.WriteLine(text + " (" + percent + "%)");
        }
    }
}
