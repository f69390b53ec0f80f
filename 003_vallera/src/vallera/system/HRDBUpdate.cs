/*
 * Brings stored element data up to the versions of the current code. PerformUpdate asks
 * IsUpdateNeeded whether the version in the single DataUpdate marker element differs from that of
 * a freshly instantiated one, then runs UpdateCommonElements and UpdateElements. Both hand each
 * element file to UpdateElement, which applies static From{n}To{n+1} methods of an update type one
 * version at a time and saves after each step. All storage goes through the HRElementFactoryImpl
 * singleton.
 */
using System;
using System.Reflection;

using vallera.element_manager;

using System.Windows.Forms;

namespace vallera.system {
    public class HRDBUpdate {

        /// <summary>
        /// Returns the version the data had before this run. That is the old marker's version on a
        /// mismatch, or the current version when there was no marker or nothing changed. It is -1
        /// when the DataUpdate element could not be instantiated.
        /// </summary>
        static public int PerformUpdate(string userName, string corpName) {

            int olderVersion = -1;

            // If we don't need an update return
            if (!IsUpdateNeeded("DataUpdate", ref olderVersion, userName, corpName))
                return olderVersion;

            try {
                // Update common elements (Common DLL)
                UpdateCommonElements(userName, corpName);

                // Update plugins data
                UpdateElements(userName, corpName);
            }
            catch (Exception) {
                // The marker IsUpdateNeeded wrote at the current version is taken back, so an
                // update that failed is performed again next time.
                string[] markers = HRElementFactoryImpl.GetInstance().GetElementFilesFromMetaUI("DataUpdate", corpName);
                for (int i = 0; i < markers.Length; i++)
                    HRElementFactoryImpl.GetInstance().DeleteElementUI(markers[i]);
                throw;
            }

            return olderVersion;
        }

        /// <summary>
        /// A missing marker, a marker at version -1 and a failed instantiation all mean an update
        /// is needed. Only the no-marker and mismatch cases write a new marker through
        /// CreateElement, and a mismatch deletes the old marker first. Example: with the marker at
        /// 2 and the code at 3, the marker is deleted, curVersion becomes 2, a new marker is
        /// written and true is returned.
        /// </summary>
        static public bool IsUpdateNeeded(string metaElementName, ref int curVersion, string userName, string corpName) {

            string[] elems = HRElementFactoryImpl.GetInstance().GetElementFilesFromMetaUI(metaElementName, corpName);
            // More than one marker is refused with an HRException that is shown in the GUI.
            if (elems.Length > 1)
                throw new HRException("There should be only one DataUpdate element", true);

            // Instantiate the element of the current DLL
            HRElementImpl neweste;
            try {
                neweste = new HRElementImpl(HRElementFactoryImpl.GetInstance().Instantiate(metaElementName, userName, corpName));
            }
            catch (Exception) {
                // The instantion failed, meta element is probably not there yet
                return true;
            }
            curVersion = int.Parse(neweste.GetAttributeValueAt("HRE/" + metaElementName, "version"));

            bool updateNeeded = true;
            if (elems.Length == 1) {
                string neweste_file = elems[0];
                HRElementImpl curUpdate = new HRElementImpl(HRElementFactoryImpl.GetInstance().GetElementUI(neweste_file));
                int versionDB = int.Parse(curUpdate.GetAttributeValueAt("HRE/" + metaElementName, "version"));

                if (versionDB == -1) return true;
                if (curVersion == versionDB) {
                    updateNeeded = false;
                }
                else {
                    HRElementFactoryImpl.GetInstance().DeleteElementUI(neweste_file);
                }
                // Hands back the version the data had.
                curVersion = versionDB;
            }

            if (!updateNeeded) return false;

            HRElementFactoryImpl.GetInstance().CreateElement(metaElementName, userName, corpName, null);

            return true;
        }

        static public void UpdateCommonElements(string userName, string corpName) {
            string metaElementName = "Common";
            // The files selected by a null meta list and an empty matcher are stepped with
            // UpdateCommon's methods against the version of the Common meta element.
            string[] elems = HRElementFactoryImpl.GetInstance().GetElementFilesContainingEntryUI2(null, new string[0][], corpName);
            Type updateType = typeof(UpdateCommon);
            for (int i = 0; i < elems.Length; i++) {
                UpdateElement(elems[i], metaElementName, updateType, userName, corpName);
            }
        }

        static public void UpdateElements(string userName, string corpName) {

            // Collect all DLLs
            string[] ps = HRTools.GetAllPlugins(1);
            for (int i = 0; i < ps.Length; i++) {
                AssemblyName an = new AssemblyName();
                an.CodeBase = HRConfig.pluginsFolder + ps[i] + ".DLL";
                Assembly a = Assembly.Load(an);

                try {
                    Type t = null;
                    try {
                        t = a.GetType(HRTools.GetNSName(a.GetName().Name) + ".Update", true);
                    }
                    // Type load exceptions happen when an assembly does not have an Update class
                    catch (TypeLoadException) { continue; }

                    // Obtain meta element name
                    t = a.GetType(HRTools.GetNSName(a.GetName().Name) + ".GUI", true);
                    MethodInfo ci = t.GetMethod("GetMetaElementName");
                    // Invoked as a static method, with a null target and no arguments.
                    string metaElementName = (string)ci.Invoke(null, new object[] { });

                    t = a.GetType(HRTools.GetNSName(a.GetName().Name) + ".Update", true);

                    // Update all instances of META ELEMENT
                    string[] elems = null;
                    // Custom case for customisation
                    if (metaElementName == "Customisation") {
                        // Customisation elements are found by matching the entry path
                        // HRE/Customisation rather than by meta name.
                        elems = HRElementFactoryImpl.GetInstance().GetElementFilesContainingEntryUI2(null, new string[][] { new string [] {"HRE/" + metaElementName, null} }, corpName);
                    }
                    else
                        elems = HRElementFactoryImpl.GetInstance().GetElementFilesFromMetaUI(metaElementName, corpName);

                    for (int j = 0; j < elems.Length; j++) {
                        UpdateElement(elems[j], metaElementName, t, userName, corpName);
                    }
                }
                catch (Exception ex) {
                    // Wraps any failure with the plugin's assembly name, without GUI display; the
                    // remaining plugins are not processed.
                    throw new HRException("Error while running DB update on crud plugin " + a.GetName().Name, ex, false);
                }
            }
        }

        /// <summary>
        /// Applies one step per call and recurses until the stored version equals that of a fresh
        /// instance, saving after every step. Example: with stored version 1 and current version 3,
        /// it runs From1To2 and saves version 2, runs From2To3 and saves 3, and the third call then
        /// returns.
        /// </summary>
        static public void UpdateElement(string elem, string metaElementName, Type updateType, string userName, string corpName) {

            HRElementImpl neweste = new HRElementImpl(HRElementFactoryImpl.GetInstance().Instantiate(metaElementName, userName, corpName));
            int versionDB = int.Parse(neweste.GetAttributeValueAt("HRE/" + metaElementName, "version"));
            HRElementImpl curUpdate = new HRElementImpl(HRElementFactoryImpl.GetInstance().GetElementUI(elem));
            int version = int.Parse(curUpdate.GetAttributeValueAt("HRE/" + metaElementName, "version"));
            if (version == versionDB) return;

            try {
                // A static method with exactly this name must exist on updateType for each step.
                MethodInfo updateFromTo = updateType.GetMethod("From" + version + "To" + (version + 1));
                updateFromTo.Invoke(null, new object[] { curUpdate });
                curUpdate.SetAttributeValueAt("HRE/" + metaElementName, "version", "" + (version + 1), false);
            }
            catch (HRException ex) {
                throw new HRException("Error getting/setting fields in old or current (new) element", ex, false);
            }

            HRElementFactoryImpl.GetInstance().SaveElementUI(userName, elem, curUpdate.SerialiseHRElementImpl(), null);

            // Recursive call until all changes are made the the element
            UpdateElement(elem, metaElementName, updateType, userName, corpName);
        }

        static public void UpdateMetaElements(string userName, string corpName) {
        }
    }
}
