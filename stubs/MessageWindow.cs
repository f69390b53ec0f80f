// Stand-in for Microsoft.WindowsCE.Forms.MessageWindow, a .NET Compact Framework class that no
// registry serves. SendMessage delivers the edit messages (WM_UNDO, WM_CUT, WM_COPY, WM_PASTE) to
// the TextBox whose handle the message names, so that TextBox does the edit work.
using System;
using System.Windows.Forms;

namespace Microsoft.WindowsCE.Forms
{
    public class MessageWindow
    {
        private const int WM_CUT = 0x0300;
        private const int WM_COPY = 0x0301;
        private const int WM_PASTE = 0x0302;
        private const int WM_UNDO = 0x0304;

        public static void SendMessage(ref Message m)
        {
            TextBox box = Control.FromHandle(m.HWnd) as TextBox;
            if (box == null) return;
            if (m.Msg == WM_CUT) box.Cut();
            if (m.Msg == WM_COPY) box.Copy();
            if (m.Msg == WM_PASTE) box.Paste();
            if (m.Msg == WM_UNDO) box.Undo();
        }
    }
}
