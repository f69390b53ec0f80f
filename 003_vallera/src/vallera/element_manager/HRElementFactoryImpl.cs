/*
 * Keeps a process-wide index of element XML files and answers searches over it. At construction it
 * lists meta-element and element names from their configured folders and loads each element once
 * to fill a DataTable with its file name, Corp and Name. Searches filter that table first, then
 * load the remaining candidates to check entries, categories and Corp. Create, save, rollback and
 * delete each call LoadElements with the one name so the list and table follow the disk. The class
 * also hands out numeric ids and reads or writes meta-element, element and attachment files by
 * name, passing each such name through ResolveInFolder first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;
using vallera.system;
using System.Xml.XPath;
using System.Data;

namespace vallera.element_manager
{
    public class HRElementFactoryImpl
    {
        /// <summary>
        /// The single instance, created on the first GetInstance call and reused afterwards.
        /// </summary>
        private static HRElementFactoryImpl elementManager;

        /// <summary>
        /// Meta-element file names with the folder prefix cut off and passed through
        /// HRTools.GetFileWithoutExtension.
        /// </summary>
        private string[] metaElementFiles;
        /// <summary>
        /// Highest id handed out so far; -1 means it has not yet been computed from the file names.
        /// </summary>
        private long biggest = -1;
        /// <summary>
        /// Element names without folder prefix or extension; LoadElements keeps this list in step
        /// with the rows of searchOptimise.
        /// </summary>
        private List<string> elementFiles2 = new List<string>();
        /// <summary>
        /// One row per element with FileName, Corp and Name; searches filter it so they only load
        /// files whose name and Corp can match.
        /// </summary>
        private DataTable searchOptimise = new DataTable();
        // list of elements file present in elementFolder // to accelerate searches.

        /**
         * Private Constructs
         */
        private HRElementFactoryImpl()
        {
            LoadMetaElements();
            LoadElements(null);
        }

        /**
         *  Singleton
         */
        public static HRElementFactoryImpl GetInstance()
        {
            if (elementManager == null)
            {
                elementManager = new HRElementFactoryImpl();
            }
            return elementManager;
        }

        /// <summary>
        /// On first use, reads the number after the last '_' of every element name and keeps the
        /// largest; after that it counts up from the cached value, and the lowest id returned is
        /// 1001. Example: names "Person_1005" and "Task_1012" give 1013, then 1014 on the next
        /// call; with no elements the first id is 1001.
        /// </summary>
        public long GenerateNewId()
        {
            if (biggest < 0)
            {
                for (int cnt = 0; cnt < elementFiles2.Count; cnt++)
                {
                    String tmp;
                    // A name with no '_' is parsed whole.
                    tmp = elementFiles2[cnt].Substring(elementFiles2[cnt].LastIndexOf('_') + 1);
                    if (biggest < Int64.Parse(tmp))
                    {
                        biggest = Int32.Parse(tmp);
                    }
                }
            }
            if (biggest < 1000)
            {
                biggest = 1000;
            }
            return ++biggest;
        }

        private void LoadMetaElements()
        {
            //Get the meta element files first
            string path = HRConfig.metaElementsFolder;
            metaElementFiles = FileIO.GetFileIO().GetFiles(path, "xml");
            for (int i = 0; i < metaElementFiles.Length; i++)
            {
                //Remove the path
                metaElementFiles[i] = metaElementFiles[i].Substring(path.Length);

                //Remove the extension
                metaElementFiles[i] = HRTools.GetFileWithoutExtension(metaElementFiles[i]);


            }
        }

        /// <summary>
        /// Finds an element by the "_&lt;id&gt;" ending of the given name, underscore included, and
        /// returns the first stored name with that ending, or throws HRException. Example:
        /// "Bob_1005" gives "_1005", which matches "Person_1005" but not "Person_11005".
        /// </summary>
        public string GetRealElementNameFromID(string nameAndId)
        {
            String id = nameAndId.Substring(nameAndId.LastIndexOf('_'));
            for (int cnt = 0; cnt < GetNbElementFiles(); cnt++)
            {
                if (GetElementFileAt(cnt).EndsWith(id))
                {
                    return GetElementFileAt(cnt);
                }
            }
            throw new HRException(
                "Coudn't find element from ID with nameAndId=" + nameAndId, false);
        }

        /// <summary>
        /// Joins folder and name by plain concatenation and throws HRException when the full path
        /// of the result is not inside the folder's full path, compared without case; it returns
        /// the joined path, not the full one. Unless folder ends with a separator, the joined name
        /// falls outside it and is rejected, as is a name such as "../x.xml" that climbs above the
        /// folder.
        /// </summary>
        private static string ResolveInFolder(string folder, string name)
        {
            string combined = folder + name;
            // An empty folder means the current directory.
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(folder) ? "." : folder);
            // The trailing separator stops a sibling such as "elements2" from passing as a child
            // of "elements".
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(combined);
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new HRException("Invalid file name: " + name, false);
            }
            return combined;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a quoted DataTable filter literal,
        /// e.g. "O'Neil" becomes "O''Neil"; null stays null.
        /// </summary>
        private static string EscapeFilterValue(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("'", "''");
        }

        /// <summary>
        /// With null, rebuilds the name list and the whole table from disk, loading each element to
        /// read its Corp and Name. With a name, updates only that element: a file that exists is
        /// added or has its row read again, and a missing one is dropped from the list and the
        /// table.
        /// </summary>
        private void LoadElements(String name)
        {
            if (name == null)
            {
                string path = HRConfig.elementsFolder;
                elementFiles2 = new List<string>(FileIO.GetFileIO().GetFiles(path, "xml"));
                // Rows and columns are cleared so a later full load doesn't add the columns twice.
                searchOptimise.Clear();
                searchOptimise.Columns.Clear();
                searchOptimise.Columns.Add("FileName"); ;
                searchOptimise.Columns.Add("Corp"); ;
                searchOptimise.Columns.Add("Name"); ;
                for (int i = 0; i < elementFiles2.Count; i++)
                {
                    // remove path and extension.
                    elementFiles2[i] = elementFiles2[i].Substring(path.Length);
                    elementFiles2[i] = HRTools.GetFileWithoutExtension(elementFiles2[i]);
                    HRElementImpl elem = new HRElementImpl();
                    elem.Load(elementFiles2[i],false,false);
                    string corp = elem.GetEntryValueAt("HRE/Common/Corp");
                    string name2 = elem.GetEntryValueAt("HRE/Common/Name");
                    searchOptimise.Rows.Add(new string[] { elementFiles2[i], corp, name2 });
                }
            }
            else
            {
                // The name is checked on disk as elementsFolder + name + ".xml".
                if (FileIO.GetFileIO().ExistsFile(HRConfig.elementsFolder + name + ".xml"))
                {
                    if (!elementFiles2.Contains(name))
                    {
                        elementFiles2.Add(name);
                        HRElementImpl elem = new HRElementImpl();
                        elem.Load(name, false, false);
                        string corp = elem.GetEntryValueAt("HRE/Common/Corp");
                        string name2 = elem.GetEntryValueAt("HRE/Common/Name");
                        searchOptimise.Rows.Add(new string[] { name, corp, name2 });
                    }
                    else
                    {
                        // A saved element may carry a new Corp or Name, so its row is read again.
                        HRElementImpl elem = new HRElementImpl();
                        elem.Load(name, false, false);
                        searchOptimise.Select("FileName = '" + EscapeFilterValue(name) + "'")[0].ItemArray =
                            new object[] { name, elem.GetEntryValueAt("HRE/Common/Corp"), elem.GetEntryValueAt("HRE/Common/Name") };
                    }
                }
                else
                {
                    // Removing a name that is not in the list leaves the list unchanged.
                    elementFiles2.Remove(name);
                    DataRow[] dr = searchOptimise.Select("FileName = '" + EscapeFilterValue(name) + "'");
                    // No row is left when the element was already deleted (a rollback that
                    // removed its last history).
                    if (dr.Length > 1)
                    {
                        throw new HRException("Found two entries in searchOptimise for " + name, false);
                    }
                    if (dr.Length == 1) searchOptimise.Rows.Remove(dr[0]);
                }
            }
        }


        public int GetNbMetaElementFiles()
        {
            return metaElementFiles.Length;
        }


        public string GetMetaElementFileAt(int i)
        {
            return this.metaElementFiles[i];
        }

        public int GetNbElementFiles()
        {
            return this.elementFiles2.Count;
        }


        private string GetElementFileAt(int i)
        {
            return this.elementFiles2[i];
        }

        /// <summary>
        /// Builds a filter from the Corp (equal, or either one a '/'-separated ancestor of the
        /// other, as the searches match it) and from FileName substring matches on the metas,
        /// joined with AND. When both are absent the filter is empty and every row comes
        /// back. With ui true the results take the form "Name(FileName)".
        /// </summary>
        private string[] GetElementFilesUI(bool ui, string[] metas, string corp)
        {
            string con1 = null;
            if (corp != null)
            {
                con1 = "(Corp = '" + EscapeFilterValue(corp) + "' OR Corp LIKE '" + EscapeFilterValue(corp) + "/*'";
                for (int i = corp.IndexOf('/'); i > 0; i = corp.IndexOf('/', i + 1))
                {
                    con1 += " OR Corp = '" + EscapeFilterValue(corp.Substring(0, i)) + "'";
                }
                con1 += ")";
            }
            string con2 = null;
            if (metas != null && metas.Length > 0)
            {
                // con2 starts as null, and null + string gives just the string in C#. The metas
                // are joined with OR here, so the table keeps files that match any one;
                // CheckElemName1 later requires all of them.
                con2 += "(FileName LIKE '*" + EscapeFilterValue(metas[0]) + "*'";
                for (int i = 1 ; i < metas.Length; i++)
                {
                    con2 += " OR FileName LIKE '*" + EscapeFilterValue(metas[i]) + "*'";
                }
                con2 += ")";
            }
            string all = "";
            List<String> cons = new List<string>();
            if (con1 != null)
            {
                cons.Add(con1);
            }
            if (con2 != null)
            {
                cons.Add(con2);
            }
            for (int i = 0; i < cons.Count; i++)
            {
                if (cons[i] != null)
                {
                    all += cons[i];
                }
                if (i != cons.Count - 1)
                {
                    all += " AND ";
                }
            }
            // An empty filter string makes Select return every row.
            DataRow[] dr = searchOptimise.Select(all);
            String[] ss = new String[dr.Length];
            for (int i = 0; i < ss.Length; i++)
            {
                // With ui true each result reads like "Bob(Person_1005)"; DeleteElementUI reads
                // the part in the last parentheses back out.
                if (ui)
                {
                    ss[i] =
                        (String)dr[i]["Name"] +
                        '(' +
                        (String)dr[i]["FileName"] +
                        ')';
                }
                else
                {
                    ss[i] =
                        (String)dr[i]["FileName"];
                }
            }
            return ss;
        }
        /// <summary>
        /// True when every meta is a substring of the file name; an empty metas array passes.
        /// </summary>
        private bool CheckElemName1(String[] metas, String xmlFileName)
        {
            for (int i = 0; i < metas.Length; i++)
            {
                if (xmlFileName.IndexOf(metas[i]) < 0)
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// True when the element has an entry "HRE/" + meta for every meta; ContainsEntry returns
        /// -1 for a missing one.
        /// </summary>
        private bool CheckElemName2(String[] metas, HRElementImpl elem)
        {
            for (int i = 0; i < metas.Length; i++)
            {
                if (elem.ContainsEntry("HRE/"+ metas[i]) == -1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// metaElementNameCats[0] holds ';'-separated names, all of which must appear in the file
        /// name and as "HRE/" entries; every later item must occur as a substring of Categories.
        /// Candidates from the table filter are loaded one at a time and checked, and the matches
        /// are returned as "Name(FileName)".
        /// </summary>
        public string[] GetElementFilesFromMetaUICategories(String[] metaElementNameCats, String hrCorp)
        {
            /* first get those which are element names containing,
             * then look for those with categories containing. */
            String metaElementName = metaElementNameCats[0];
            String[] metas = metaElementName.Split(';');
            String[] xmlFileNames1 = GetElementFilesUI(false, metas, hrCorp);
            List<String> xmlFileNames2 = new List<string>();
            for (int i = 0; i < xmlFileNames1.Length; i++)
            {
                if (CheckElemName1(metas, xmlFileNames1[i]))
                {
                    HRElementImpl hr = new HRElementImpl();
                    hr.Load(xmlFileNames1[i]);
                    if (CheckElemName2(metas, hr))
                    {
                        string hrCats = hr.GetEntryValueAt("HRE/Common/Categories");
                        bool ok = true;
                        for (int j = 1; j < metaElementNameCats.Length; j++)
                        {
                            if (hrCats.IndexOf(metaElementNameCats[j]) < 0)
                            {
                                ok = false;
                                break;
                            }
                        }
                        if (ok)
                        {
                            // The same Corp rule as the table filter: equal, or one a
                            // '/'-separated prefix of the other; a null hrCorp accepts any Corp.
                            if ((hrCorp == null) ||
                                hr.GetEntryValueAt("HRE/Common/Corp") == hrCorp ||
                                hr.GetEntryValueAt("HRE/Common/Corp").StartsWith(hrCorp + "/") ||
                                hrCorp.StartsWith(hr.GetEntryValueAt("HRE/Common/Corp")+ "/"))
                            {
                                xmlFileNames2.Add(hr.GetEntryValueAt("HRE/Common/Name") + "(" +
                                    xmlFileNames1[i] + ")");
                            }
                        }
                    }
                }
            }
            String[] xmlFileNames = xmlFileNames2.ToArray();
            long[] ids = new long[xmlFileNames.Length];
            for (int i = 0; i < xmlFileNames.Length; i++)
            {
                // HRTools.GetIDFromUI gives the sort key; Array.Sort orders the keys ascending and
                // moves the names along with them.
                ids[i] = HRTools.GetIDFromUI(xmlFileNames[i]);
            }
            Array.Sort(ids, xmlFileNames);
            return xmlFileNames;
        }

        /// <summary>
        /// One meta-name string with no category requirements.
        /// </summary>
        public string[] GetElementFilesFromMetaUI(String metaElementName, String hrCorp)
        {
            return GetElementFilesFromMetaUICategories(new String[] { metaElementName }, hrCorp);
        }
        

        /// <summary>
        /// Returns HRE file names (UI) that contains static values for all entries X. 
        /// (matcher list 2 columns : 1st XPath to entry, 2nd exact value)
        /// </summary>
        public string[] GetElementFilesContainingEntryUI2(string[] metas, string [][] matcher, string hrCorp)
        {
            return GetElementFilesContainingEntryUI2RegExYesNo(metas, matcher, hrCorp, 0);
        }

        public string[] GetElementFilesContainingEntryUI2RegEx(string[] metas, string[][] matcher, string hrCorp)
        {
            return GetElementFilesContainingEntryUI2RegExYesNo(metas, matcher, hrCorp, 1);
        }
        public string[] GetElementFilesContainingEntryUI2Intuitive(string[] metas, string[][] matcher, string hrCorp)
        {
            return GetElementFilesContainingEntryUI2RegExYesNo(metas, matcher, hrCorp, 2);
        }

        /// <summary>
        /// In mode 0 the entry value must equal the expected value, in mode 1 it must match it as a
        /// regex, and in mode 2 it must contain it ignoring case. A null or empty expected value
        /// only requires the entry to exist. Results come as "Name(FileName)" in table order,
        /// unsorted.
        /// </summary>
        public string[] GetElementFilesContainingEntryUI2RegExYesNo(string[] metas, string[][] matcher, 
            string hrCorp, int mode)
        {
            /* Environment NewLine for regular expressions: Linux: '\n' Windows: "\r\n" */

            for (int i = 0; i < matcher.Length; i++)
            {
                if (matcher[i][1] != null)
                {
                    // The caller's matcher array is changed in place; a "\r\n" already there
                    // stays as it is.
                    matcher[i][1] = matcher[i][1].Replace("\r\n", "\n").Replace("\n", "\r\n");
                }
            }

            List<string> files = new List<string>();
            // With no matchers nothing is loaded, and the table filter result is returned as it
            // stands.
            if (matcher.Length == 0)
            {
                return GetElementFilesUI(true, metas, hrCorp);
            }

            //Get Files names from disk so that we can check if they contain the value.
            String[] filesOnDisk = GetElementFilesUI(false, metas, hrCorp);
            for (int fileCnt = 0; fileCnt < filesOnDisk.Length; fileCnt++)
            {
                // Null metas means the filter had no FileName condition, so no name check applies.
                if (metas != null)
                {
                    if (!CheckElemName1(metas, filesOnDisk[fileCnt]))
                    {
                        continue;
                    }
                }
                HRElementImpl hr = new HRElementImpl();
                hr.Load(filesOnDisk[fileCnt]);

                // go for each matching entry
                int i;
                for (i = 0; i < matcher.Length; i++)
                {
                    // ContainsEntry gives the entry's index, used below to read its value; a
                    // missing entry ends the checks for this file.
                    int hrEntry = hr.ContainsEntry(matcher[i][0]);
                    if (hrEntry < 0)
                    {
                        break;
                    }
                    if (matcher[i][1] != null && matcher[i][1] != "")
                    {
                        // For Categories the expected value is split on ';', and each piece after
                        // the first must occur in the element's Categories; the first piece is
                        // skipped. The mode comparison below still applies to the whole value
                        // afterwards.
                        if (matcher[i][0] == "HRE/Common/Categories")
                        {
                            string hrCats = hr.GetEntryValueAt("HRE/Common/Categories");
                            bool ok = true;
                            String[] cats = matcher[i][1].Split(';');
                            for (int j = 1; j < cats.Length; j++)
                            {
                                if (hrCats.IndexOf(cats[j]) < 0)
                                {
                                    ok = false;
                                    break;
                                }
                            }
                            if (ok == false)
                            {
                                break;
                            }

                        }
                        // Only mode 1 reads the expected value as a regex.
                        if ((mode == 0 && hr.GetEntryValueAt(hrEntry) != matcher[i][1])
                        || (mode == 1 && System.Text.RegularExpressions.Regex.IsMatch(hr.GetEntryValueAt(hrEntry), matcher[i][1]) == false)
                        || (mode == 2 && hr.GetEntryValueAt(hrEntry).IndexOf(matcher[i][1],
                        StringComparison.OrdinalIgnoreCase) < 0))
                        {
                            break;
                        }
                    }
                }
                // i reaches matcher.Length only when no check broke out, meaning all matchers
                // held.
                if (i == matcher.Length)
                {
                    if ((hrCorp == null) ||
                        hr.GetEntryValueAt("HRE/Common/Corp") == hrCorp ||
                        hr.GetEntryValueAt("HRE/Common/Corp").StartsWith(hrCorp+"/") ||
                        hrCorp.StartsWith(hr.GetEntryValueAt("HRE/Common/Corp")+"/"))
                    {
                        files.Add(hr.GetEntryValueAt("HRE/Common/Name") + "(" +
                            filesOnDisk[fileCnt] + ")");
                    }
                }
            }
            return files.ToArray();
        }

        /// <summary>
        /// Finds the Link1to1 records with the given name that hold linkedTo. For each one it returns
        /// the other end of the link, meaning whichever ElementIN differs from linkedTo.
        /// </summary>
        public string[] GetElementFilesLinkedTo(string linkedToUI, string name)
        {
            // The UI name is turned into the stored form with HRTools.GetINFromUI before it is
            // compared with the ElementIN ends.
            string linkedTo = HRTools.GetINFromUI(linkedToUI);
            List<String[]> matchers = new List<string[]>();
            matchers.Add(new String[] { "HRE/Link1to1", null });
            matchers.Add(new String[] { "HRE/Common/Name", name });

            // Finds elements that have a Link1to1 entry and whose Name equals name exactly.
            string[] l1to1s = GetElementFilesContainingEntryUI2(null, matchers.ToArray(), null);
            List<string> linked = new List<string>();
            for (int i = 0; i < l1to1s.Length; i++)
            {
                HRElementImpl hr = new HRElementImpl(GetElementUI(l1to1s[i]));
                if (linkedTo != hr.GetEntryValueAt("HRE/Link1to1/ElementIN1") &&
                    linkedTo != hr.GetEntryValueAt("HRE/Link1to1/ElementIN2")) continue;
                // A link whose two ends both equal linkedTo adds nothing.
                if (linkedTo != hr.GetEntryValueAt("HRE/Link1to1/ElementIN1"))
                {
                    linked.Add(hr.GetEntryValueAt("HRE/Link1to1/ElementIN1"));
                }
                if (linkedTo != hr.GetEntryValueAt("HRE/Link1to1/ElementIN2"))
                {
                    linked.Add(hr.GetEntryValueAt("HRE/Link1to1/ElementIN2"));
                }
            }
            return linked.ToArray();
        }

        /// <summary>
        /// Loads through LoadUI, where GetElementIN below loads through Load; both return the
        /// element serialised to bytes.
        /// </summary>
        public byte[] GetElementUI(string element)
        {
            HRElementImpl hr = new HRElementImpl();
            hr.LoadUI(element);
            return hr.SerialiseHRElementImpl();
        }

        public byte[] GetElementIN(string element)
        {
            HRElementImpl hr = new HRElementImpl();
            hr.Load(element);
            return hr.SerialiseHRElementImpl();
        }

        /// <summary>
        /// After Create, LoadElements gives the new element its entry in the file list and its row
        /// in the table.
        /// </summary>
        public string CreateElement(String metaElement, String user, string hrCorp, String transaction)
        {
            HRElementImpl hr = new HRElementImpl();
            string name = hr.Create(metaElement, user, hrCorp, transaction);
            LoadElements(HRTools.GetINFromUI(name));
            return name;
        }

        /// <summary>
        /// Builds an element from the meta element and returns its bytes; it makes no LoadElements
        /// call.
        /// </summary>
        public byte[] Instantiate(string metaElementName, String user, string hrCorp)
        {
            HRElementImpl hr = new HRElementImpl();
            hr.Instantiate(metaElementName, user, hrCorp);
            return hr.SerialiseHRElementImpl();
        }

        /// <summary>
        /// Creates a Link1to1 element, sets its two ends and its Name, and saves it; the returned
        /// value is the name from CreateElement.
        /// </summary>
        public string CreateLink1to1Element(String e1UI, String e2UI, String name, String user, 
            string hrCorp, String transaction)
        {
            String element = CreateElement("Link1to1", user, hrCorp, transaction);
            HRElementImpl hr = new HRElementImpl(GetElementUI(element));
            hr.SetEntryValueAt("HRE/Link1to1/ElementIN1", HRTools.GetINFromUI(e1UI));
            hr.SetEntryValueAt("HRE/Link1to1/ElementIN2", HRTools.GetINFromUI(e2UI));
            hr.SetEntryValueAt("HRE/Common/Name", name);
            hr.Save(user, transaction);
            return element;
        }

        public void DeleteElementUI(string element)
        {
            string folder = HRConfig.elementsFolder;
            // Takes the text in the last "(...)" and drops the closing character, so
            // "Bob(Person_1005)" gives "Person_1005"; a name with no '(' is used whole minus its
            // last character.
            string[] arr = element.Split('(');
            element = arr[arr.Length - 1].Substring(0, arr[arr.Length - 1].Length - 1);
            string fileName = ResolveInFolder(folder, element + ".xml");
            element = folder + element;
            // The file is deleted before LoadElements runs, so LoadElements finds it missing and
            // removes its list entry and row.
            if (FileIO.GetFileIO().DeleteFile(fileName) == false)
            {
                throw new HRException("...", false);
            }
            LoadElements(HRTools.GetFileWithoutPath(element));
        }

        public void SaveElementUI(string userName, string elemNameUI, byte[] xmlData, String transaction)
        {
            HRElementImpl hr = new HRElementImpl(xmlData);
            hr.Save(userName, transaction);
            // The name to refresh is read back from the saved data with GetUI, not taken from
            // elemNameUI.
            LoadElements(HRTools.GetINFromUI(hr.GetUI()));
        }

        public void RollbackElementUI(string userName, string elemNameUI, string selectedHistory,
            string selectedTransaction)
        {
            HRElementImpl hr = new HRElementImpl();
            hr.LoadUI(elemNameUI);
            hr.Rollback(userName, selectedHistory, selectedTransaction, true);
            LoadElements(HRTools.GetINFromUI(elemNameUI));
         }

        // ***************************** GUI METHODES ***************************

        public string[] GetAllMetaElementNames()
        {
            // These listings cut only the folder prefix and keep the ".xml" extension, unlike the
            // names held in metaElementFiles.
            String folder = HRConfig.metaElementsFolder;
            string[] files = FileIO.GetFileIO().GetFiles(folder, "xml");
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = files[i].Substring(folder.Length);
            }
            return files;
        }

        public byte[] GetMetaElementContent(string name)
        {
            String file = HRConfig.metaElementsFolder;
            // The name must include its extension; the file's bytes are returned as read.
            byte[] result = FileIO.GetFileIO().ReadFile(ResolveInFolder(file, name));
            return result;
        }

        public string[] GetAllElementNames()
        {
            String folder = HRConfig.elementsFolder;
            string[] files = FileIO.GetFileIO().GetFiles(folder, "xml");
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = files[i].Substring(folder.Length);
            }
            return files;
        }

        /// <summary>
        /// Parses the file as XML, writes it back out to text and returns that text as UTF-16
        /// bytes, so the caller gets the XML re-serialised rather than the file's own bytes.
        /// </summary>
        public byte[] GetElementContent(String name)
        {
            String file = HRConfig.elementsFolder;
            XmlDocument doc = new XmlDocument();
            if (FileIO.GetFileIO().ReadFile(ResolveInFolder(file, name), doc) == false)
            {
                throw new HRException("Failed to read file", false);
            }
            StringWriter sWriter = new StringWriter();
            XmlTextWriter xmlTextWriter = new XmlTextWriter(sWriter);
            doc.Save(xmlTextWriter);
            string result = sWriter.ToString();
            UnicodeEncoding uniEncoding = new UnicodeEncoding();
            return uniEncoding.GetBytes(result);
        }

        public string[] GetAllAttachmentNames()
        {
            String folder = HRConfig.attachmentsFolder;
            // Attachments are listed by the "att" extension.
            string[] files = FileIO.GetFileIO().GetFiles(folder, "att");
            for (int i = 0; i < files.Length; i++)
            {
                files[i] = files[i].Substring(folder.Length);
            }
            return files;
        }

        public byte[] GetAttachmentContent(string name)
        {
            String file = HRConfig.attachmentsFolder;
            return FileIO.GetFileIO().ReadFile(ResolveInFolder(file, name));
        }

        public void AddAttachment(string attachmentFileName, byte[] bytes)
        {
            // A name that resolves outside the attachments folder throws HRException before
            // anything is written.
            FileIO.GetFileIO().WriteFile(ResolveInFolder(HRConfig.attachmentsFolder, attachmentFileName), bytes);
        }

        public byte[] GetAttachment(string attachmentFileName)
        {
            return FileIO.GetFileIO().ReadFile(ResolveInFolder(HRConfig.attachmentsFolder, attachmentFileName));
        }

        public void DeleteAttachment(string attachmentFileName)
        {
            FileIO.GetFileIO().DeleteFile(ResolveInFolder(HRConfig.attachmentsFolder, attachmentFileName));
        }
    }
}
