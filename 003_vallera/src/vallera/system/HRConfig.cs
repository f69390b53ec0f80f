/*
 * Holds the application settings as public static fields and fills some of them from an XML file.
 * LoadConfig reads the file named by confFile, walks the children of the first Root element and
 * maps each known element name to a field, passing every value through GetFullPath first. confFile
 * and installRoot must be set before the call, as HRAppCtrl.Init does, and fields with no matching
 * element keep their initial values.
 */
using System;
using System.Xml;

namespace vallera.system
{
    public class HRConfig
    {

	    #region PUBLIC_CLASS_MEMBERS

            public static bool connected = true;

            public static bool amWebClient = true;

            public static string confFile;

	        public static string installRoot;

            public static string pluginsFolder;
            public static string iconesFolder;

	        public static string metaElementsFolder;

	        public static string attachmentsFolder;
            public static string attachmentsFolderEXP;

	        public static string elementsFolder;

            public static string metaElementsFolderEXP;

            public static string elementsFolderEXP;
	
	        public static string wsUrl;
	
	        public static string defaultFont;
	
	        public static string defaultFontSize;

            public static bool usingDB = false;

        #endregion

        /// <summary>
        /// A value starting with '.' loses its first two characters and is appended to installRoot:
        /// ".\plugins" with installRoot "C:\app\" gives "C:\app\plugins". Other values, empty ones
        /// included, come back unchanged.
        /// </summary>
        private static string GetFullPath(string path)
        {
            if (path.Length > 0 && path[0] == '.')
                path = installRoot + path.Substring(2); //Nous supposons que les chemins relatif on toujours la format ".\..."

            return path;
        }

        public static void LoadConfig()
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(confFile);

                // With no Root element the indexer yields null and the loop throws, which the
                // catch turns into an HRException.
                XmlNode rootNode = doc.GetElementsByTagName("Root")[0];
                for (int i = 0; i < rootNode.ChildNodes.Count; i++)
                {
                    XmlNode node = rootNode.ChildNodes[i];
                    string path = GetFullPath(node.InnerText);

                    // Elements are handled in file order, so an installRoot element changes the
                    // base only for relative paths after it; a repeated name keeps its last value
                    // and unknown names are skipped.
                    if (node.Name == "installRoot")
                        installRoot = path; //Runtime paths
                    if (node.Name == "metaElementsFolder")
                        metaElementsFolder = path;
                    if (node.Name == "elementsFolder")
                        elementsFolder = path;
                    if (node.Name == "attachmentsFolder")
                        attachmentsFolder = path;
                    if (node.Name == "pluginsFolder")
                        pluginsFolder = path;
                    if (node.Name == "iconesFolder")
                        iconesFolder = path;
                    // Font values go through the same '.' rewriting as the folders.
                    if (node.Name == "defaultFont")
                        defaultFont = path;
                    if (node.Name == "defaultFontSize")
                        defaultFontSize = path;
                }
            }
            catch (Exception e)
            {
                throw new HRException("Failed to load configuration file", e, false);
            }

        }
    }
}
