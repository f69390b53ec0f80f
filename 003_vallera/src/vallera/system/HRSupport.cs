/*
 * Hands out one shared object whose methods pass each request on to HRTools, HRConfig or
 * HRDBUpdate, with one exception: GetAllCorps builds its answer by loading every element the
 * factory names and reading the corp entry of each.
 */
using System;
using System.Collections.Generic;
using vallera.element_manager;

namespace vallera.system
{
    /// <summary>
    /// The support service run in process: plug-ins, settings, version, data update and corps.
    /// </summary>
    public class HRSupport
    {
        private static HRSupport instance;

        public static HRSupport GetInstance()
        {
            if (instance == null)
                instance = new HRSupport();
            return instance;
        }

        /// <summary>
        /// The code holds no per-user plug-in settings, so every user gets every plug-in.
        /// </summary>
        public String[] GetEnabledPlugins(String userName, String hrCorp, String password)
        {
            // The 1 is passed on to HRTools.GetAllPlugins, just as the caller's whatString is in
            // LoadPlugins below.
            return HRTools.GetAllPlugins(1);
        }

        public String[] LoadPlugins(int whatString)
        {
            return HRTools.GetAllPlugins(whatString);
        }

        public bool IsUsingDB()
        {
            return HRConfig.usingDB;
        }

        public String GetServerDLLVersion()
        {
            return HRTools.pelranoDllVersion;
        }

        public int PerformUpdate(String userName, String corpName)
        {
            return HRDBUpdate.PerformUpdate(userName, corpName);
        }

        public String[] GetAllCorps()
        {
            List<String> corps = new List<String>();
            foreach (String file in HRElementFactoryImpl.GetInstance().GetAllElementNames())
            {
                HRElementImpl elem = new HRElementImpl();
                elem.Load(HRTools.GetFileWithoutExtension(file), false, false);
                String corp = elem.GetEntryValueAt("HRE/Common/Corp");
                // Keeps the corps in the order first met and drops repeats, so elements of corps
                // A, B, A give A, B.
                if (!corps.Contains(corp)) corps.Add(corp);
            }
            return corps.ToArray();
        }
    }
}
