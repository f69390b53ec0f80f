using System;
using System.Reflection;
using System.Windows.Forms;
using vallera.system;

namespace host
{
    /// <summary>
    /// Does the host's part and no more: settings, the plug-in from the plugins folder, its GUI form.
    /// </summary>
    public class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            HRAppCtrl.Init(args, null);
            string name = HRTools.GetAllPlugins(1)[0];
            Assembly plugin = HRTools.GetPlugin(name + ".DLL");
            Type gui = plugin.GetType(HRTools.GetNSName(name) + ".GUI", true);
            Application.Run((Form)Activator.CreateInstance(gui));
        }
    }
}
