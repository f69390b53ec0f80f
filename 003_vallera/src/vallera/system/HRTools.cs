/*
 * Shared static helpers for plugin naming, file names, XML paths and subtree merging, WinForms
 * control walking and styling, file IO and element UI name parsing. For the script interpreter,
 * GetType resolves type names through the csiTypes registered here, then through the assemblies
 * that GetAssemblies gathers once and caches, also trying each namespace in usings. Compression is
 * pluggable through two delegates and returns the data unchanged when they are unset. Two
 * singletons are cached in static fields on first use.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Reflection;
using System.Data;

using vallera.element_manager;
using vallera;
using System.Diagnostics;
using csinterpretor;
using System.Drawing;
using vallera.ws_wrapper;
using System.Windows.Forms;

namespace vallera.system {
    public class HRTools {

        public const string pelranoDllVersion = "_pelrano_dll_version163";
        /// <summary>
        /// Flat table read in rows of three entries; a row's column 1 is the plugin DLL name and
        /// must end with pelranoDllVersion so GetNSName can strip it.
        /// </summary>
        public static string[] allPlugins = new string[] { "CSS", "css_plugin" + pelranoDllVersion, null };

        /// <summary>
        /// Example: "css_plugin" + pelranoDllVersion gives "css_plugin". Callers add ".GUI" or
        /// ".Update" to this to build type names.
        /// </summary>
        public static string GetNSName(string pluginName) {
            // Assumes the name ends with pelranoDllVersion; a shorter name makes Substring throw,
            // and a longer one without the suffix is cut at the wrong place.
            return pluginName.Substring(0, pluginName.Length - pelranoDllVersion.Length);
        }

        /// <summary>
        /// Reads column p of each three-entry row, so a partial last row is dropped. With the
        /// current table, p = 0 gives {"CSS"}, p = 1 gives the DLL name and p = 2 gives {null}.
        /// </summary>
        public static string[] GetAllPlugins(int p) {
            string[] res = new string[allPlugins.Length / 3];
            for (int i = 0; i < allPlugins.Length / 3; i++) res[i] = allPlugins[i * 3 + p];
            return res;
        }

        // File parsing methods
        public static string GetFileWithoutExtension(string file) {
            int index = file.LastIndexOf(".");
            return file.Substring(0, index);
        }

        public static string newLine = "\r\n";

        /// <summary>
        /// Strips the extension first, then keeps the piece after the last '/' or '\'. Example:
        /// "a/b\c.d.xml" becomes "a/b\c.d" and then "c.d".
        /// </summary>
        public static string GetFileWithoutExtensionAndPath(string file) {
            int index = file.LastIndexOf(".");
            string fstr = file.Substring(0, index);
            string[] l = fstr.Split(new char[] { '/', '\\' });
            return l[l.Length - 1];
        }

        public static string GetFileWithoutPath(string file) {
            string fstr = file;
            string[] l = fstr.Split(new char[] { '/', '\\' });
            return l[l.Length - 1];
        }

        public static string GetFilePath(string file) {
            return Path.GetDirectoryName(file);
        }

        /// <summary>
        /// Not itself recursive: the XPath descendant-or-self::* returns root and every element
        /// below it in document order, so text and attribute nodes are not added.
        /// </summary>
        public static void GetAllNodesRecursive(XmlNode root, List<XmlNode> nodes) {
            if (root == null) return;
            XmlNodeList l = root.SelectNodes("descendant-or-self::*");
            foreach (XmlNode n in l) nodes.Add(n);
        }

        /// <summary>
        /// For each element under src, finds each element under dst whose absolute path equals the
        /// src element's path with src's parent path removed, and copies the attributes and text
        /// across. No elements are added or removed. Example: if src is Common under HRE, pre is
        /// "HRE/", so HRE/Common/Status matches a dst element at path Common/Status. Same-named
        /// siblings all match each other.
        /// </summary>
        public static void ReplaceNodesRecursive(XmlNode dst, XmlNode src) {
            List<XmlNode> dl = new List<XmlNode>();
            List<XmlNode> sl = new List<XmlNode>();
            GetAllNodesRecursive(dst, dl);
            GetAllNodesRecursive(src, sl);
            string pre = HRTools.GetNodePath(src.ParentNode) + "/";
            for (int i = 0; i < sl.Count; i++) {
                for (int j = 0; j < dl.Count; j++) {
                    string s1 = HRTools.GetNodePath(dl[j]);
                    string s2 = HRTools.GetNodePath(sl[i]).Substring(pre.Length);
                    if (s1 == s2) {
                        // The old attribute set is replaced wholesale; walking the source
                        // backwards while prepending keeps the source order.
                        dl[j].Attributes.RemoveAll();
                        for (int k = sl[i].Attributes.Count - 1; k >= 0; k--)
                            dl[j].Attributes.Prepend((XmlAttribute)dl[j].OwnerDocument.ImportNode(sl[i].Attributes[k], true));
                        // Text is copied only when dst has no element children and either side
                        // holds a single text child, so elements with nested structure keep their
                        // children.
                        if (((dl[j].ChildNodes.Count == 1 && dl[j].ChildNodes[0].NodeType == XmlNodeType.Text) ||
                            (sl[i].ChildNodes.Count == 1 && sl[i].ChildNodes[0].NodeType == XmlNodeType.Text)) &&
                            dl[j].SelectSingleNode("*") == null) {
                            dl[j].InnerText = sl[i].InnerText;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Prepends each ancestor's name up to the document node, then drops the leading
        /// "#document/". Example: Status under Common under HRE gives "HRE/Common/Status". A node
        /// that is not inside an XmlDocument lacks that prefix, so the Substring throws or cuts off
        /// the wrong part.
        /// </summary>
        public static string GetNodePath(XmlNode node) {
            string path = node.Name;
            while (node.ParentNode != null) {
                node = node.ParentNode;
                path = node.Name + "/" + path;
            }
            return path.Substring("#document/".Length);
        }

        public static string GetNodeMetaElement(XmlNode node) {
            // Drops the first four characters on the assumption that the top element is HRE, then
            // keeps the first remaining segment: "HRE/Common/Status" gives "Common".
            string path = GetNodePath(node).Substring("HRE/".Length);
            string mEName = path.Split(new char[] { '/' })[0];
            return mEName;
        }

        // Graphical environment data
        public static Color defBackColor = SystemColors.InactiveCaptionText;

        public static void GetControlsRecursive(List<Control> fs, List<Control> controls) {
            for (int i = 0; i < fs.Count; i++) {
                GetControlsRecursive(fs[i], controls);
            }
        }

        /// <summary>
        /// Depth-first, with each control added before its children; f itself is the first entry.
        /// </summary>
        public static void GetControlsRecursive(Control f, List<Control> controls) {
            controls.Add(f);
            for (int j = 0; j < f.Controls.Count; j++) {
                GetControlsRecursive(f.Controls[j], controls);
            }
        }

        /// <summary>
        /// Applies the configured font to the form and every nested control, and gives Label
        /// controls (exact type only) the form's background. It also shifts each control, the form
        /// included, up one pixel, so two calls on the same form move everything by two pixels.
        /// </summary>
        public static void ConfigureGUI(Form f) {
            List<Control> controls = new List<Control>();
            GetControlsRecursive(f, controls);
            for (int i = 0; i < controls.Count; i++) {
                Control c = controls[i];
                string font = HRConfig.defaultFont;
                int fs = int.Parse(HRConfig.defaultFontSize);
                try {
                    c.Font = new Font(font, fs, FontStyle.Regular);
                }
                catch (NotSupportedException) {
                }
                if (c.GetType() == typeof(Label)) c.BackColor = f.BackColor;
                c.Location = new Point(c.Location.X, c.Location.Y - 1);
            }
        }

        public delegate byte[] CompressDataDelegate(byte[] status);
        public delegate byte[] DecompressDataDelegate(byte[] status);

        /// <summary>
        /// Null by default; CompressData and DecompressData then return their input array itself.
        /// </summary>
        public static CompressDataDelegate compressDataDelegate = null;
        public static DecompressDataDelegate decompressDataDelegate = null;

        /// <summary>
        /// Filled together by GetAssemblies and kept afterwards. GetType indexes
        /// availableAssemblies with the same index as the names array.
        /// </summary>
        private static string[] availableAssembliesStr = null;
        private static Assembly[] availableAssemblies = null;

        private static void GetMobileAssemblies(List<Assembly> availableAssemblies) {
        }

        /// <summary>
        /// Builds the list on the first call only, so DLLs added to UserDLLs afterwards are not
        /// seen. Any exception other than BadImageFormatException leaves both caches null, so the
        /// next call starts over.
        /// </summary>
        public static string[] GetAssemblies() {
            if (availableAssembliesStr != null) return availableAssembliesStr;

            List<Assembly> aa = new List<Assembly>();
            aa.Add(new DataException().GetType().Assembly);
            aa.Add(new Process().GetType().Assembly);
            aa.Add(false.GetType().Assembly);
            aa.Add(new Bitmap(1, 1).GetType().Assembly);
            aa.Add(new System.Messaging.MessageQueue().GetType().Assembly);
            aa.Add(new System.Web.Services.WebMethodAttribute().GetType().Assembly);
            aa.Add(new Form().GetType().Assembly);
            aa.Add(new System.Xml.NameTable().GetType().Assembly);
            try {
                GetMobileAssemblies(aa);
            }
            catch (Exception) {
                // We don't care if I'm not loading mobile assemblies, this is to avoid exceptions
                // in Desktop and Web environments
            }
            string dllRoot = HRConfig.installRoot + "UserDLLs";
            if (Directory.Exists(dllRoot)) {
                string[] compFiles = Directory.GetFiles(dllRoot);
                for (int i = 0; i < compFiles.Length; i++) {
                    AssemblyName an = new AssemblyName();
                    an.CodeBase = compFiles[i];
                    // Every file in the folder is loaded; a file that is not an assembly (a config
                    // or symbols file) is skipped.
                    try {
                        Assembly a = Assembly.Load(an);
                        aa.Add(a);
                    }
                    catch (BadImageFormatException) {
                    }
                }
            }

            availableAssemblies = aa.ToArray();
            availableAssembliesStr = new string[availableAssemblies.Length];

            for (int i = 0; i < availableAssemblies.Length; i++)
                availableAssembliesStr[i] = availableAssemblies[i].FullName;

            return availableAssembliesStr;
        }

        public static List<string> usings = new List<string>();
        /// <summary>
        /// Types registered through AddCsiType; they are looked up by exact name before any
        /// assembly is searched.
        /// </summary>
        private static Dictionary<string, Type> csiTypes = new Dictionary<string, Type>();
        private static Dictionary<Assembly, string> pluginToUIName = new Dictionary<Assembly, string>();

        /// <summary>
        /// Add a custom type (incuding a namespace, e.g. "vallera.system.tatayoyo") to the types managed by CSI
        /// </summary>
        public static void AddCsiType(string n, Type t) {
            // The first registration for a name wins, and later ones with the same name are
            // ignored.
            if (!csiTypes.ContainsKey(n)) {
                csiTypes.Add(n, t);
            }
        }

        /// <summary>
        /// Tries, in order: csiTypes, then keyword aliases, then for each assembly the given name,
        /// its nested form, each usings prefix with both forms, and finally the assembly's own
        /// GetType. Returns the first hit, or null when nothing matches or a SecurityException
        /// occurs.
        /// </summary>
        public static Type GetType(string typeName) {
            if (csiTypes.ContainsKey(typeName)) {
                return csiTypes[typeName];
            }

            // Support C# style nested types
            string typeNameNested = null;
            // Only the last '.' becomes '+', so one nesting level is covered: "a.b.Outer.Inner"
            // becomes "a.b.Outer+Inner". This runs before the aliases are translated, so an alias
            // has no nested form.
            int index = typeName.LastIndexOf('.');
            if (index > 0) {
                typeNameNested = typeName.Substring(0, index) + "+" + typeName.Substring(index + 1);
            }


            // Only the aliases listed here are translated: "int" becomes "System.Int32", while
            // names such as "long[]" or "byte" pass on unchanged.
            if (typeName == "object") typeName = (new object()).GetType().FullName;
            if (typeName == "int") typeName = (new int()).GetType().FullName;
            if (typeName == "long") typeName = (new long()).GetType().FullName;
            if (typeName == "float") typeName = (new float()).GetType().FullName;
            if (typeName == "double") typeName = (new double()).GetType().FullName;
            if (typeName == "string") typeName = "".GetType().FullName;
            if (typeName == "bool") typeName = (new bool()).GetType().FullName;
            if (typeName == "char") typeName = (new char()).GetType().FullName;

            // Arrays
            if (typeName == "object[]") typeName = (new object[1]).GetType().FullName;
            if (typeName == "int[]") typeName = (new int[1]).GetType().FullName;
            if (typeName == "float[]") typeName = (new float[1]).GetType().FullName;
            if (typeName == "double[]") typeName = (new double[1]).GetType().FullName;
            if (typeName == "string[]") typeName = (new string[1]).GetType().FullName;
            if (typeName == "bool[]") typeName = (new bool[1]).GetType().FullName;
            if (typeName == "char[]") typeName = (new char[1]).GetType().FullName;

            // Matrices
            if (typeName == "object[,]") typeName = (new object[1, 1]).GetType().FullName;
            if (typeName == "int[,]") typeName = (new int[1, 1]).GetType().FullName;
            if (typeName == "float[,]") typeName = (new float[1, 1]).GetType().FullName;
            if (typeName == "double[,]") typeName = (new double[1, 1]).GetType().FullName;
            if (typeName == "string[,]") typeName = (new string[1, 1]).GetType().FullName;
            if (typeName == "bool[,]") typeName = (new bool[1, 1]).GetType().FullName;
            if (typeName == "char[,]") typeName = (new char[1, 1]).GetType().FullName;


            string[] asms = null;
            try {
                asms = GetAssemblies();
            }
            catch (System.Security.SecurityException) {
                return null;
            }

            if (asms == null) return null;

            for (int i = 0; i < asms.Length; i++) {
                Type t = Type.GetType(typeName + "," + asms[i]);
                if (t != null) return t;
                else {
                    // Second try: try nested type syntax
                    t = Type.GetType(typeNameNested + "," + asms[i]);
                    if (t != null) return t;
                    else {
                        // Third try: namespace
                        for (int j = 0; j < usings.Count; j++) {
                            t = Type.GetType(usings[j] + "." + typeName + "," + asms[i]);
                            if (t != null) return t;
                            else {
                                t = Type.GetType(usings[j] + "." + typeNameNested + "," + asms[i]);
                                if (t != null) return t;
                            }
                        }
                        // Valid because availableAssemblies and asms come from the same
                        // GetAssemblies run, in the same order.
                        Assembly asm = availableAssemblies[i];
                        t = asm.GetType(typeName, false);
                        if (t != null) // means here assembly match
                            return t;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Cached per assembly. Otherwise it constructs the plugin's GUI form, preferring the bool
        /// constructor (passed true) over the parameterless one. It then reads the form's Text as
        /// the name and closes the form. The constructor runs in full on the first call for each
        /// plugin.
        /// </summary>
        public static string GetPluginUIName(Assembly plugin) {
            if (pluginToUIName.ContainsKey(plugin)) {
                return pluginToUIName[plugin];
            }
            Type t = plugin.GetType(GetNSName(plugin.GetName().Name) + ".GUI", true);
            ConstructorInfo ci, ci2;
            ci = t.GetConstructor(new Type[] { typeof(bool) });
            ci2 = t.GetConstructor(new Type[0]);

            Form frm = null;
            if (ci != null)
                frm = (Form)ci.Invoke(new object[] { true });
            else
                frm = (Form)ci2.Invoke(null);

            string pluginUIName = frm.Text;
            frm.Close();
            frm = null;
            pluginToUIName[plugin] = pluginUIName;
            return pluginUIName;
        }

        /// <summary>
        /// name must include the file extension, unlike the update code, which appends ".DLL"
        /// itself.
        /// </summary>
        public static Assembly GetPlugin(string name) {
            Assembly pluginDLL;
            AssemblyName an = new AssemblyName();
            an.CodeBase = HRConfig.pluginsFolder + name;
            pluginDLL = Assembly.Load(an);
            return pluginDLL;
        }

        // Element UI parsing
        public static string GetINFromUI(string nameUI) {
            return nameUI.Split(new char[] { '(', ')' })[1];
        }

        /// <summary>
        /// Only the second '_'-separated piece is parsed, so "x(y_42)" gives 42, and so does
        /// "x(a_42_b)"; a non-number makes long.Parse throw.
        /// </summary>
        public static long GetIDFromUI(string nameUI) {
            string contentName = GetINFromUI(nameUI);
            string elemId = contentName.Split(new char[] { '_' })[1];
            return long.Parse(elemId);
        }

        public static string GetUNFromUI(string nameUI) {
            return nameUI.Split(new char[] { '(', ')' })[0];
        }

        // HRSupport
        private static HRElementFactoryImpl hrElementFactory;
        private static HRSupport hrSuppot;

        public static HRElementFactoryImpl GetHRElementFactory() {
            if (hrElementFactory == null) {
                hrElementFactory = HRElementFactoryImpl.GetInstance();
            }
            return hrElementFactory;
        }

        public static HRSupport GetHRSupport() {
            if (hrSuppot == null) {
                hrSuppot = HRSupport.GetInstance();
            }
            return hrSuppot;
        }

        public static HRSupportWrapper GetHRSupportWS() {
            return HRSupportWrapper.GetInstance();
        }

        public static HRElemFactoryWrapper GetHRElemFactoryWS() {
            return HRElemFactoryWrapper.GetInstance();
        }

        public static void StickControlInControl(Control f, Control tab) {
            Control dummy = null;
            StickControlInControl(f, tab, ref dummy);
        }

        public static void StickControlInControl(Control f, Control tab, ref Control tb) {
            StickControlInControl(f, tab, ref tb, false);
        }

        /// <summary>
        /// Moves every child of f into tab. A control added to another collection leaves its old
        /// parent, so the children are copied to an array first to keep the loop stable. A child
        /// whose type name contains "ToolStrip" is stored in tb (the last one found wins) and stays
        /// in f unless keepTb is true.
        /// </summary>
        public static void StickControlInControl(Control f, Control tab, ref Control tb, bool keepTb) {

            Control[] cs = new Control[f.Controls.Count];

            for (int i = 0; i < f.Controls.Count; i++) {
                cs[i] = f.Controls[i];
            }

            for (int i = 0; i < cs.Length; i++) {
                if (cs[i].GetType().FullName.IndexOf("ToolStrip") >= 0) {
                    tb = cs[i];
                    if (!keepTb) continue;
                }
                tab.Controls.Add(cs[i]);
            }
        }

        public static bool DoesListContain(string[] list, string elem) {
            for (int i = 0; i < list.Length; i++) {
                if (list[i] == elem) return true;
            }
            return false;
        }

        public static byte[] CompressData(byte[] dataSource) {
            if (compressDataDelegate == null) return dataSource;
            return compressDataDelegate(dataSource);
        }

        public static byte[] DecompressData(byte[] dataSource) {
            if (decompressDataDelegate == null) return dataSource;
            return decompressDataDelegate(dataSource);
        }

        /// <summary>
        /// Throws if the file does not exist; the overload below closes the stream.
        /// </summary>
        public static byte[] LoadFile(string fileName) {
            FileStream fs = new FileStream(fileName, FileMode.Open);
            return LoadFile(fs);
        }

        /// <summary>
        /// Reads the whole stream with one Read sized to its Length, so the stream must support
        /// Length. The stream is closed afterwards, including one the caller passed in.
        /// </summary>
        public static byte[] LoadFile(Stream fileStream) {
            Byte[] dataToCompress = new Byte[fileStream.Length];
            fileStream.Read(dataToCompress, 0, (int)fileStream.Length);
            fileStream.Close();
            return dataToCompress;
        }

        public static void SaveFile(string fileName, byte[] bytes) {
            FileStream fs = new FileStream(fileName, FileMode.Create);
            SaveFile(fs, bytes);
        }

        public static void SaveFile(Stream fileStream, byte[] bytes) {
            fileStream.Write(bytes, 0, bytes.Length);
            fileStream.Close();
        }

        /// <summary>
        /// Deletes only the files directly in folder; subfolders and their files remain.
        /// </summary>
        public static void DeleteAllFiles(string folder) {
            foreach (String f in Directory.GetFiles(folder))
                File.Delete(f);
        }

        /// <summary>
        /// Returns strs without its first entry. An empty array makes the length -1, and creating
        /// the array then throws OverflowException.
        /// </summary>
        public static string[] GetSubStringArray(string[] strs) {
            string[] res = new string[strs.Length - 1];
            Array.Copy(strs, 1, res, 0, res.Length);
            return res;
        }
    }
}
