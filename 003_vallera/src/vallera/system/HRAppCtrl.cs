using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace vallera.system
{
    /// <summary>
    /// Startup entry point and a process-wide key/value store shared through a static dictionary.
    /// </summary>
    public class HRAppCtrl
    {
	    public static Dictionary<string, object> registry = new Dictionary<string, object>();

	    public static void Init(string[] args, string distrib){

            if (distrib == null)
            {
                // With no distrib given, the folder of this assembly's first module is used, with
                // a trailing separator so file names can be appended.
                string scope = Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName;

                distrib = System.IO.Path.GetDirectoryName(scope)+System.IO.Path.DirectorySeparatorChar;

            }

            registry["core/userName"] = "Unknown";

            try
            {
                HRConfig.confFile = distrib + "config.xml";
                HRConfig.installRoot = distrib;

                // Arguments are read in pairs, so a "-confFile" switch only counts at an even
                // index. A trailing "-confFile" with no value throws, and so do settings that can't
                // be loaded: the start stops there with the cause attached.
                for(int i = 0; i < args.Length; i = i+2)
                    if(args[i] == "-confFile")
                        HRConfig.confFile = args[i+1];
                
                HRConfig.LoadConfig();
            }
            catch (Exception e)
            {
                throw new HRException("Failed to load the settings from " + HRConfig.confFile, e, false);
            }
	    }
    }
}
