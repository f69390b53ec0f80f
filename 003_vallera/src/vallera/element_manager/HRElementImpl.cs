/*
 * Holds one element as an XML document (`commonDoc`) plus a flat index of its nodes (`nodes`), and
 * reads or edits entries by XPath-like path strings. A path is resolved with `SelectSingleNode`
 * and then turned into an index into `nodes`, so every structural edit must either rebuild that
 * list or append to it, or lookups go stale. An element is built in one of three ways: from
 * compressed bytes sent by the server, by loading a file from the elements folder, or by
 * instantiating `common.xml` plus meta element files. Saving writes the file back and nests the
 * differing older content as `HRE/History<n>`, which `Rollback` and `DeleteHistory` later consume.
 * `xmlFileName` ties the object to its file and must be set (by `Load`, `Create`, the byte
 * constructor or `SetXMLFileName`) before `Save(user, transaction)` or `Rollback`.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using vallera.system;
using System.IO;

namespace vallera.element_manager
{
    public class HRElementImpl
    {

        //
        // Retrieves and increments id (for internal use only)
        //
        private System.Int64 GenerateMyId()
        {
     
            // The factory hands out the next id; `Create` uses it for both `ElementID` and `Name`,
            // and for the file name.
            return HRTools.GetHRElementFactory().GenerateNewId();

        }

        /// <summary>
        /// An empty string means the element has no file yet. `Save(user, transaction)` and
        /// `Rollback` refuse to run in that state.
        /// </summary>
        private String xmlFileName = "";
        /// <summary>
        /// When true, `SetEntryValueAt` skips only the money-format check for type "m". Every other
        /// type is still validated.
        /// </summary>
        public bool ignoreUnitsCheck = false;
        /// <summary>
        /// The live XML tree, public so callers can read it directly. Replacing it without
        /// rebuilding `nodes` leaves all indices pointing at the old tree.
        /// </summary>
        public XmlDocument commonDoc = null;
        /// <summary>
        /// Flat index of nodes. `ContainsEntry` returns a position in this list, so a node that
        /// exists in `commonDoc` but is not in this list resolves to -1.
        /// </summary>
        private List<XmlNode> nodes = null;
        
        //
        // Constructor for empty element (use for criteria saving)
        //
        public HRElementImpl()
        {
        }

        //
        // Constructor for element from flat data from server
        //
        public HRElementImpl(byte[] xmlDataAllChars)
        {
            String fileData;

            // Default `UnicodeEncoding` is UTF-16 little-endian, the same encoding the serialiser
            // uses, so the characters round-trip.
            UnicodeEncoding encoding2 = new UnicodeEncoding();
            byte[] uncompData = HRTools.DecompressData(xmlDataAllChars);
            fileData = encoding2.GetString(uncompData, 0, uncompData.Length);

            // The first decoded character is taken as the separator. Empty data would throw here,
            // before any XML is parsed.
            char sep = fileData[0];
            String[] parts = fileData.Split(sep);
            String xmlData = parts[1];
            xmlFileName = parts[2];

            // Load XML data
            commonDoc = new XmlDocument();
            // With no resolver, `LoadXml` does not fetch external DTDs or entities referenced by
            // the server data.
            commonDoc.XmlResolver = null;
            try
            {
                commonDoc.LoadXml(xmlData);
            }
            catch (Exception e)
            {
                // On a parse failure `nodes` stays null, so this object must not be used after the
                // exception.
                throw new HRException("Failed to load HRElement from fileData", e, false);
            }
            XmlNode root = commonDoc.DocumentElement;
            nodes = new List<XmlNode>();
            // The index is built once here, after the document has loaded.
            HRTools.GetAllNodesRecursive(root, nodes);
        }

        //
        // Serialises this element into a flat file understandable by the server
        //
        public byte[] SerialiseHRElementImpl()
        {
            StringWriter stringWriter = new StringWriter();
            // The document is written into a string so that the separator search below can scan
            // its full text.
            XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
            commonDoc.Save(xmlWriter);
            String xmlStr = stringWriter.ToString();
            
            // Find separator
            char sep = '\0';
            for (sep++; sep == '\0' || xmlStr.IndexOf(sep) >= 0 || xmlFileName.IndexOf(sep) >= 0; sep++) ;

            // The trailing separator produces the empty last part that the constructor ignores.
            String fileData = sep+xmlStr+sep+xmlFileName+sep;
            
            // Encode to unicode
            UnicodeEncoding encoding2 = new UnicodeEncoding();
            // `GetBytes` emits no byte-order mark, matching the constructor's `GetString`, which
            // decodes from offset 0.
            byte[] data = encoding2.GetBytes(fileData);
            
            // Compress
            return HRTools.CompressData(data);
        }

        //
        // Create a new element by instanciating a type then writing to file
        // returns 'newName(newName)' to be used straight in UI
        //
        public String Create(String metaElement, String user, String hrCorp, String transaction)
        {
           
            // Instantiate and recover Id and writes it to any id field
            Instantiate(metaElement, user, hrCorp);
            // `Instantiate` leaves the placeholder values "HRID_-1" and "<meta>_-1"; these are
            // overwritten here. With metaElement "Person" and id 42, ElementID becomes "HRID_42"
            // and Name becomes "Person_42".
            System.Int64 id = GenerateMyId();
            commonDoc.GetElementsByTagName("ElementID")[0].InnerText = "HRID_" + id;
            commonDoc.GetElementsByTagName("Name")[0].InnerText = metaElement + "_" + id;

            // Prepare list nb stuff
            XmlNode root = commonDoc.DocumentElement;
            // Children of list nodes are collected first and removed afterwards, so the document
            // is not changed while `allNodes` is still being walked.
            List<XmlNode> target = new List<XmlNode>();

            

            // Instantiate loads all list entries from meta for later suppression
            List<XmlNode> allNodes = new List<XmlNode>();
            HRTools.GetAllNodesRecursive(root, allNodes);
            for (int i=0; i<allNodes.Count; i++)
            {
                // A `t` attribute whose second character is 'l' marks a list entry. Such a node
                // comes from the meta file holding template children, and a new element starts
                // with the list empty.
                if (allNodes[i].Attributes.GetNamedItem("t") != null)
                {
                    String at = allNodes[i].Attributes.GetNamedItem("t").InnerText;
                    if (at[1] == 'l')
                    {
                        for (int j=0; j<allNodes[i].ChildNodes.Count; j++)
                        {
                            target.Add(allNodes[i].ChildNodes[j]);
                        }
                    }

                }
            }

            // Remove list content
            for (int i=0; i<target.Count; i++)
            {
                // The `nodes` field still lists these removed children until `Save` rebuilds it at
                // its end. `ContainsEntry` cannot reach them, because `SelectSingleNode` searches
                // only the live tree.
                target[i].ParentNode.RemoveChild(target[i]);
            }

            // Saves instanciated object as a new file in Elements
            String fileName = metaElement + "_" + id;
            // `Save` is called with `addHistory` true, but no history is written unless a file
            // with this name already exists.
            try
            {
                Save(fileName, user, transaction,true);
                // Set only after the write succeeds, so a failed create leaves the object unnamed.
                xmlFileName = fileName;
            }
            catch (Exception e)
            {
                throw new HRException("Failed to write HRElement to "+fileName,e,false);
            }

            // Uses the UI form "name(file)". Here both halves are the same, e.g.
            // "Person_42(Person_42)".
            return fileName + "(" + fileName + ")";
        }

        //
        // Instanciate, standalone (UI can use HRElement's instantiate)
        //
        public void Instantiate(String metaElementName, String user, String hrCorp)
        {
              
            // Find Meta files directories
            String commonElementDir = HRConfig.metaElementsFolder;
            // Both folder paths are joined to file names by plain concatenation, so the configured
            // folders must end with a path separator.
            String elementsDir = HRConfig.elementsFolder;

            // common loaded first, then MetaElement(s)
            commonDoc = new XmlDocument();
            try
            {
                // `ReadFile` returning false is turned into an exception, and that exception is
                // then rewrapped together with the common.xml path.
                if (!FileIO.GetFileIO().ReadFile(commonElementDir + "common.xml", commonDoc))
                {
                    throw new HRException("...", false);
                }
            }
            catch (Exception e)
            {
                throw new HRException("Failed to load HRMetaElement from " + commonElementDir + "common.xml", e, false);
            }
            // Several metas can be combined: "A;B" appends the roots of A.xml and B.xml, in that
            // order, under the common root.
            String[] metaElementList = metaElementName.Split(';');
            foreach (String element in metaElementList)
            {
                // Load One among MetaElements
                XmlDocument appendDoc = new XmlDocument();
                try
                {
                    if (!FileIO.GetFileIO().ReadFile(commonElementDir + element + ".xml", appendDoc))
                    {
                        throw new HRException("...", false);
                    }
                }
                catch (Exception e)
                {
                    throw new HRException("Failed to load HRMetaElement from " + commonElementDir + element, e, false);
                }

                // Rewrite common data: date, id, name, creator, corp
                try
                {
                    // These fields are rewritten on every pass, so after the loop Name holds the
                    // last meta's name with id -1. `DateTime.Now` is formatted with the current
                    // culture.
                    string dateStr = "" + DateTime.Now;
                    commonDoc.GetElementsByTagName("CreationDate")[0].InnerText = dateStr;
                    commonDoc.GetElementsByTagName("CreatedBy")[0].InnerText = user;
                    commonDoc.GetElementsByTagName("Corp")[0].InnerText = hrCorp;

                    long id = -1;
                    commonDoc.GetElementsByTagName("ElementID")[0].InnerText = "HRID_" + id;
                    commonDoc.GetElementsByTagName("Name")[0].InnerText = element + "_" + id;
                }
                catch (Exception e)
                {
                    throw new HRException("Failed to set common values (date,id,...)", e, false);
                }

                // append the MetaElement's root under the common root
                XmlNode destinationNode = commonDoc.DocumentElement;
                XmlNode appendNode = appendDoc.DocumentElement;
                // A deep `ImportNode` is needed because a node from `appendDoc` cannot be appended
                // to `commonDoc` directly.
                destinationNode.AppendChild(commonDoc.ImportNode(appendNode, true));

                // Handle Customisation (if not Customisation)
                // Take from the customisation explicitly built
                if (element != "Customisation")
                {
                    // For each meta part other than Customisation itself, the factory is asked for
                    // Customisation elements whose `HRE/Customisation/BaseMeta` entry is that meta
                    // name, within `hrCorp`.
                    List<string[]> froms = new List<string[]>();
                    froms.Add(new string[] { "HRE/Customisation/BaseMeta", element });
                    String[] custos = HRTools.GetHRElementFactory().GetElementFilesContainingEntryUI2(new String[] { "Customisation" }, froms.ToArray(), hrCorp);
                    // Zero matches adds nothing, exactly one match is merged, and more than one
                    // match aborts the whole instantiation.
                    if (custos.Length > 1) throw new HRException("There should be only one Customisation for "+element, false);
                    if (custos.Length == 1)
                    {
                        // The match is fetched as server bytes and parsed with the byte
                        // constructor.
                        HRElementImpl custo = new HRElementImpl(HRTools.GetHRElementFactory().GetElementUI(custos[0]));
                        XmlNode custoHREClean = custo.commonDoc.DocumentElement.GetElementsByTagName("Customisation")[0];
                        // The first child of the customisation's `Customisation` node is dropped,
                        // and the rest is imported under this element's root.
                        custoHREClean.RemoveChild(custoHREClean.FirstChild);
                        destinationNode.AppendChild(commonDoc.ImportNode(custoHREClean, true));
                    }
                }
            }
            // Build list of nodes after all entries have been loaded
            XmlNode root = commonDoc.DocumentElement;
            // The index is built once, after every meta and customisation has been appended.
            nodes = new List<XmlNode>();
            HRTools.GetAllNodesRecursive(root, nodes);
        }

        //
        // Append/Prepend to any element from a first level entry
        //
        public void AppendOther(HRElementImpl otherT, String otherEntry, String entry, bool prepend)
        {

            // Copies the node found at `otherEntry` in `other` to be the first or last child of
            // `entry` here. The destination path is created level by level when it is missing.
            HRElementImpl other = otherT;
           
            // Create destination hierarchy if it doesn't exist yet
            if (GetEntryIndex(entry) == -1)
            {
                // Example: for "HRE/History2" where HRE exists but History2 does not, the loop
                // creates History2 under HRE. Only the root segment is required to exist
                // beforehand.
                String[] hierarchy = entry.Split('/');
                if (GetEntryIndex(hierarchy[0]) == -1) throw new HRException("Root of Append must exist", false);
                String parentName = hierarchy[0];
                for (int i = 1; i < hierarchy.Length; i++)
                {
                    // The parent of each new level is found through the index. This works only
                    // because each created level is added to `nodes` just below.
                    XmlNode parent = nodes[GetEntryIndex(parentName)];
                    parentName = parentName + "/" + hierarchy[i];
                    if (GetEntryIndex(parentName) == -1)
                    {
                        XmlNode ajout = commonDoc.CreateElement(hierarchy[i]);
                        parent.AppendChild(ajout);
                        nodes.Add(ajout);
                    }
                }
            }

            // If `otherEntry` is missing from `other`, `otherIndex` is -1 and indexing
            // `other.nodes` throws `ArgumentOutOfRangeException`.
            int entryIndex = GetEntryIndex(entry);
            XmlNode entryNode = nodes[entryIndex];
            int otherIndex = other.GetEntryIndex(otherEntry);
            XmlNode root = other.nodes[otherIndex];
            if (prepend)
            {
                // The imported subtree is not added to `nodes`, so its paths resolve to -1 until
                // some later step rebuilds the index (`Save` does so at its end).
                entryNode.PrependChild(commonDoc.ImportNode(root, true));
            }
            else
            {
                entryNode.AppendChild(commonDoc.ImportNode(root, true));
            }
        }

        //
        // Append (or before/after) values into element hierarchy
        //
        public void AppendNode(String entry, XmlNode node)
        {
            // The default position 0 appends the node as the last child of `entry`.
            AppendNode(entry, node, 0);
        }


        public void AppendNode(String entry, XmlNode node, int pos)
        {
            // A null `entry` uses the document itself as the parent.
            XmlNode parent = commonDoc;
            if (entry != null)
            {
                int position = GetEntryIndex(entry);
                if (position == -1) throw new HRException("coudln't find entry", false);
                parent = nodes[position];
            }
            // `ImportNode` always copies the node, so the caller's node is never inserted
            // directly, even when it belongs to `commonDoc`.
            XmlNode newNode = commonDoc.ImportNode(node, true);
            // pos 0 appends as a child of `entry`. pos -1 inserts before `entry` and pos 1 inserts
            // after it, both as siblings under `entry`'s parent.
            if (pos == 0)
            {
                parent.AppendChild(newNode);
            }
            else
            {
                if (parent.ParentNode == null)
                {
                    throw new HRException("Can't insert after/before on root", false);
                }
                if (pos == -1)
                {
                    parent.ParentNode.InsertBefore(newNode, parent);
                }
                if (pos == 1)
                {
                    parent.ParentNode.InsertAfter(newNode, parent);
                }
            }
            // Only the new node itself is indexed, not its descendants, and it goes at the end of
            // `nodes`. Index order therefore stops following document order until the next
            // rebuild.
            nodes.Add(newNode);
        }

        //
        // Links XML to specified xsl (full name + extension)
        //
        public void LinkToXSL(String xslName)
        {
            // Produces the standard `xml-stylesheet` instruction that points browsers at the given
            // stylesheet.
            String compound = "type='text/xsl' href='" + xslName + "'";
            System.Xml.XmlProcessingInstruction pi = commonDoc.CreateProcessingInstruction("xml-stylesheet", compound);
            // Placed after the first child, which is normally the XML declaration. If the document
            // is empty, `InsertAfter` with a null reference puts it at the start.
            commonDoc.InsertAfter(pi, commonDoc.FirstChild);
        }

        //
        // Get XML filename + name in format 'fn(cn)'
        //
        public String GetUI()
        {
            // Example: Name "Bob" stored in file "Person_42" gives "Bob(Person_42)". This throws
            // if `HRE/Common/Name` is missing.
            return GetEntryValueAt("HRE/Common/Name") + "(" + xmlFileName + ")";
        }

        //
        // Load, standalone, used by UI
        //
        public void LoadUI(String element)
        {
            // Keeps the text after the last '(' and drops its final character. "Bob
            // (x)(Person_42)" therefore loads "Person_42", even when the displayed name itself
            // contains parentheses.
            String[] parts = element.Split('(');
            element = parts[parts.Length - 1].Substring(0, parts[parts.Length - 1].Length - 1);
            Load(element);
        }

        //
        // Returns true if an element with specified normalized filename exists
        //
        public bool Exists(String element)
        {
            String commonElementDir = HRConfig.elementsFolder;
            // The check covers only the elements folder, with ".xml" appended to the name.
            if (FileIO.GetFileIO().ExistsFile(commonElementDir + element + ".xml")) return true;
            return false;
        }

        public void Load(String element)
        {
            // Defaults to a folder-relative load that passes the name through the factory's
            // id-to-name mapping.
            Load(element, false, true);
        }

        //
        // Loads an instance of an MetaElement where the xml file name has been normalized
        //
        public void Load(String elementTmp, bool absolute, bool handleOldWln)
        {
            
            String element = elementTmp;
            // With `handleOldWln`, the factory maps the given id to the real file name before
            // anything is read, and `xmlFileName` takes that mapped name.
            if (handleOldWln) element=HRTools.GetHRElementFactory().GetRealElementNameFromID(elementTmp);

            // Find Element Dir
            String commonElementDir = HRConfig.elementsFolder;
            // With `absolute`, the name must be a full path without the ".xml" extension.
            if (absolute) commonElementDir = "";
            // Load Element
            commonDoc = new XmlDocument();
            try
            {
                if (!FileIO.GetFileIO().ReadFile(commonElementDir + element + ".xml", commonDoc))
                {
                    throw new HRException("...", false);
                }
            }
            catch (Exception e)
            {
                throw new HRException("Failed to load HRElement from " + commonElementDir + element, e, false);
            }
            // The name is set only after a successful read. A failed load has already replaced
            // `commonDoc`, but it keeps the previous `nodes` and name.
            xmlFileName = element;

            // Build list of nodes after all entries have been loaded
            XmlNode root = commonDoc.DocumentElement;
            nodes = new List<XmlNode>();
            // Rebuilt from the newly loaded document, so all earlier indices are invalid after
            // `Load`.
            HRTools.GetAllNodesRecursive(root, nodes);
        }

        //
        // Rollback: Replaces current value with an older history
        // Caller classes have to check whether M was deleted
        //
        public void Rollback(String user, String transaction)
        {
            // The second argument is the transaction text, so this overload undoes that
            // transaction's trailing histories and commits.
            Rollback(user, null, transaction, true);
        }

        /// <summary>
        /// Walks histories from the highest number down. A history matching `history` by path, or
        /// carrying a transaction attribute with the same id, must be the last one remaining. Its
        /// `HRE` content then replaces the current `HRE` and the History node is removed. Example
        /// with History0..3 where 2 and 3 carry transaction T: 3 is restored, then 2 becomes last
        /// and is restored. If instead 1 and 3 carry T, 3 is restored, but 1 is not last and the
        /// call throws.
        /// </summary>
        public void Rollback(String user, String history, String transactionTxt, bool commit)
        {

            // Only one is allowed for roll back.
            if (history != null && transactionTxt != null) throw new HRException("Use either history or transaction for rollback, but not both", false);

            // Only not null is if instanciated
            if (xmlFileName == "") throw new HRException("Trying to save unamed element (probably Instanciated)", false);

            // Backup name because Load/Save will override it when reading/writing histories
            String realName = xmlFileName;

            // Recover transaction if exists
            HRTransactionWS transaction = null;
            // The transaction object is used both to compare ids and, through `Get`, to supply the
            // text passed to `Save`.
            if (transactionTxt != null)
            {
                transaction = new HRTransactionWS(user, transactionTxt);
            }

            // Counts nb of histories
            int nbHistories = 0;
            // Counts History0, History1, ... and stops at the first gap, so a numbering gap hides
            // every later history.
            while (true)
            {
                int hInd = GetEntryIndex("HRE/History" + nbHistories);
                if (hInd < 0) break;
                nbHistories++;
            }

            // Restore histories until original version
            int currentHREIndex = GetEntryIndex("HRE");
            // Iterating downward lets several trailing histories of one transaction be peeled off
            // in turn, because each removal makes the next lower one the last.
            for (int i = nbHistories - 1; i >= 0; i--)
            {
                int hInd = GetEntryIndex("HRE/History" + i);
                if (hInd < 0) break;

                int hMetaInd = GetEntryIndex("HRE/History" + i + "/HRE");

                // Found the history the user wants to roll back to
                if (history != null && history == ("HRE/History" + i))
                {

                    // Verify that is it NOT one involved in a transaction
                    XmlAttribute attrib = (XmlAttribute)nodes[hMetaInd].Attributes.GetNamedItem("transaction");
                    // A history tied to a transaction can only be removed through its transaction,
                    // not by naming it.
                    if (attrib != null) throw new HRException("Can't delete history which holds a transaction (delete transaction instead)", false);

                    // Verify that is it the last one
                    if (i != nbHistories - 1) throw new HRException("Only last history can be deleted", false);

                    // Remove this one from the list
                    nbHistories--;
                    // swaps Meta for meta in history
                    HRTools.ReplaceNodesRecursive(nodes[currentHREIndex], nodes[hMetaInd]);
                    // delete entire history i
                    nodes[hInd].ParentNode.RemoveChild(nodes[hInd]);

                    // Refresh entry indices
                    nodes = new List<XmlNode>();
                    // Removing a History node shifts positions, so the index is rebuilt before the
                    // next iteration reads it.
                    HRTools.GetAllNodesRecursive(commonDoc.DocumentElement, nodes);
                }

                // Or one of those involved in the specified transaction
                if (transaction != null)
                {
                    XmlAttribute attrib = (XmlAttribute)nodes[hMetaInd].Attributes.GetNamedItem("transaction");
                    // Only History nodes whose inner `HRE` carries a transaction attribute are
                    // considered, and the match is decided by `IsSameID`.
                    if (attrib != null && transaction.IsSameID(attrib.Value))
                    {
                        // Verify that is it the last one
                        if (i != nbHistories - 1) throw new HRException("Only last history can be deleted (transaction case)", false);

                        // Remove this one from the list
                        nbHistories--;
                        // swaps Meta for meta in history
                        HRTools.ReplaceNodesRecursive(nodes[currentHREIndex], nodes[hMetaInd]);
                        // delete entire history i
                        nodes[hInd].ParentNode.RemoveChild(nodes[hInd]);

                        // Refresh entry indices
                        nodes = new List<XmlNode>();
                        // Rebuilt for the same reason as in the named-history branch.
                        HRTools.GetAllNodesRecursive(commonDoc.DocumentElement, nodes);
                    }
                }
            }

            // Save only when needed
            if (commit)
            {
                // Save, taking care to put back correct file name
                Save(realName, user, ((transaction != null) ? transaction.Get() : null), false);

                // If there's nothing left, indicate Element deletion
                if (nbHistories == 0)
                {
                    // `Save` runs with `addHistory` false, so the rollback itself adds no history.
                    // Once no history is left, the factory is asked to delete the element by its
                    // "name(file)" UI string.
                    HRTools.GetHRElementFactory().DeleteElementUI(GetEntryValueAt("HRE/Common/Name") + "(" + xmlFileName + ")");
                }
            }
        }

        //
        // Returns revision num of this element
        //
        public int GetRevision()
        {
            // Throws when the revision entry is missing or is not an integer.
            return Int32.Parse(GetEntryValueAt("HRE/Common/Revision"));
        }

        //
        // Returns nb of histories in this element
        //
        public int GetNbHistories()
        {
            // Counts contiguous History0..n-1 in the same way as `Rollback`.
            int nb = 0;
            while (true)
            {
                int hInd = GetEntryIndex("HRE/History" + nb);
                if (hInd < 0) break;
                int hMetaInd = GetEntryIndex("HRE/History" + nb + "/HRE");
                nb++;
            }
            return nb;
        }

        //
        // Gets A list of histories names
        //
        public void GetHistories(out List<String> histories, out List<String> transactions)
        {
            // `transactions` holds values only for histories that have the attribute, so the two
            // lists are not index-aligned. With History0 untagged and History1 tagged "T",
            // histories has two items and transactions holds only "T".
            histories = new List<string>();
            transactions = new List<string>();
            
            int nbHistories = 0;
            while (true)
            {
                int hInd = GetEntryIndex("HRE/History" + nbHistories);
                if (hInd < 0) break;
                histories.Add("HRE/History" + nbHistories);
                int hMetaInd = GetEntryIndex("HRE/History" + nbHistories + "/HRE");
                nbHistories++;
                XmlAttribute attrib = (XmlAttribute)nodes[hMetaInd].Attributes.GetNamedItem("transaction");
                if (attrib != null) transactions.Add(attrib.Value);
            }
        }

        //
        // Set the elem name WITHOUT saving
        //
        public void SetXMLFileName(string name)
        {
            // Later saves and `Rollback` use this name. Nothing is written to disk by this call.
            xmlFileName = name;
        }


        public string GetXMLFileName()
        {
            return xmlFileName;
        }

        //
        // Save, taking care to contain no useless begin/end entries (versioning)
        //
        public void Save(String user, String transaction)
        {
            // Uses the current file name, with history enabled.
            if (xmlFileName == "") throw new HRException("Trying to save unamed element (probably Instanciated)", false);
            Save(xmlFileName, user, transaction, true);
        }
        /// <summary>
        /// When `addHistory` is set and the file exists, it loads the on-disk version into `orig`
        /// and deletes every entry whose full `OuterXml` equals the same path here. Whatever
        /// differs is nested as a new `HRE/History&lt;n&gt;`, and the revision is incremented. It
        /// then writes the file and rebuilds the index.
        /// </summary>
        private void Save(String element, String user, String transaction, bool addHistory)
        {
            // Find Element Dir
            String commonElementDir = HRConfig.elementsFolder;
            bool actuallyAdded = false;
            // `orig` is a separate object, so loading and pruning it never touches this element's
            // document.
            HRElementImpl orig = new HRElementImpl();

            // Add older version inside the file as 'HRE/History<i>' entry
            if (addHistory && orig.Exists(element))
            {
                try
                {
                    // This load also maps the name through the factory, like any default `Load`.
                    orig.Load(element);

                    // Find history insert point
                    int historyCpt = 0;
                    // `GetNbEntries` is re-read on every pass because each suppression rebuilds
                    // `orig`'s index.
                    for (int i=0; i<orig.GetNbEntries(); i++)
                    {
                        // Existing histories are counted as History0, History1, ... appear in
                        // `orig`'s node order. The count becomes the number of the new history.
                        if (orig.GetEntryAt(i) == "HRE/History" + historyCpt) historyCpt++;

                        // Remove entries from old where identical in this before insert
                        int equivFieldIndex = GetEntryIndex(orig.GetEntryAt(i));
                        if (equivFieldIndex != -1)
                        {
                            String key1 = orig.GetNodeAt(i).InnerXml;
                            // Whole subtrees are compared, so an identical parent is removed
                            // together with its children. If the whole document is identical, the
                            // root itself goes and `ContainsEntry("HRE")` below returns -1.
                            if (orig.GetNodeAt(i).OuterXml == GetNodeAt(equivFieldIndex).OuterXml)
                            {
                                orig.SuppressEntryAt(i);
                                // Suppression shifts later entries down by one, so the same index
                                // is examined again.
                                i--;
                            }
                        }
                    }

                    // When at least a value of orig differs add history
                    if (orig.ContainsEntry("HRE") != -1)
                    {
                        //Set date and user of version
                        XmlAttribute attrib = orig.commonDoc.CreateAttribute("date");
                        attrib.Value = "" + DateTime.Now;
                        // Date, user and optional transaction attributes are attached to
                        // `orig.nodes[0]`, the first node in `orig`'s index, which is the `HRE`
                        // copied next.
                        orig.nodes[0].Attributes.Append(attrib);
                        attrib = orig.commonDoc.CreateAttribute("user");
                        attrib.Value = "" + user;
                        orig.nodes[0].Attributes.Append(attrib);
                        if (transaction != null)
                        {
                            attrib = orig.commonDoc.CreateAttribute("transaction");
                            attrib.Value = "" + transaction;
                            orig.nodes[0].Attributes.Append(attrib);
                        }

                        //Append version
                        this.AppendOther(orig, "HRE", "HRE/History" + historyCpt, true);
                        actuallyAdded = true;
                    }
                    // Append an extra history marker when the transaction is closed
                    if (transaction != null && transaction.EndsWith("_closed"))
                    {
                        // It takes the next free number. historyCpt is not counted when nothing
                        // changed, since the identical document was dropped whole above.
                        historyCpt = GetNbHistories() - 1;
                        // For a transaction text ending in "_closed", an empty `HRE` carrying
                        // date, user and transaction is stored under a new History node. With
                        // History0..2 present, `GetNbHistories` gives 3 and the new node is
                        // History3.
                        XmlElement hInd = commonDoc.CreateElement("HRE");
                        // 1 - HRE and attributes only
                        XmlAttribute attrib = commonDoc.CreateAttribute("date");
                        attrib.Value = "" + DateTime.Now;
                        hInd.Attributes.Append(attrib);
                        attrib = commonDoc.CreateAttribute("user");
                        attrib.Value = "" + user;
                        hInd.Attributes.Append(attrib);
                        attrib = commonDoc.CreateAttribute("transaction");
                        attrib.Value = "" + transaction;
                        hInd.Attributes.Append(attrib);
                        // 2 - History entry holding it

                        XmlElement hEntInd = commonDoc.CreateElement("History" + (historyCpt + 1));
                        // The first call indexes the new History node, which is why the second
                        // call can then find "HRE/History<n>" as its parent.
                        this.AppendNode("HRE", hEntInd);
                        this.AppendNode("HRE/History" + (historyCpt + 1), hInd);
                    }
                }
                catch (Exception e)
                {
                    throw new HRException("Failed to update HRElement history for " + commonElementDir + element, e, false);
                }
            }

            // Fix revision number and save
            try
            {
                // The revision is bumped only when a real difference was archived, never for the
                // "_closed" marker alone.
                if (actuallyAdded == true) SetEntryValueAt("HRE/Common/Revision",""+(Int32.Parse(GetEntryValueAt("HRE/Common/Revision"))+1));
                // `WriteFile` returning false becomes an exception, which is then wrapped together
                // with the path.
                if (!FileIO.GetFileIO().WriteFile(commonElementDir + element + ".xml", commonDoc))
                {
                    throw new HRException("...", false);
                }
            }
            catch (Exception e)
            {
                throw new HRException("Failed to save HRElement to " + commonElementDir + element, e, false);
            }
            

            // Reload xml maps for later calls
            XmlNode root = commonDoc.DocumentElement;
            // Rebuilding picks up the subtrees imported by `AppendOther`, which were not indexed
            // when they were added.
            nodes = new List<XmlNode>();
            HRTools.GetAllNodesRecursive(root, nodes);
        }

        public void SaveExport(String fileName)
        {
            // Save
            try
            {
                // Writes straight to the given path, bypassing the elements folder, the history
                // logic and `xmlFileName`.
                commonDoc.Save(fileName);
            }
            catch (Exception e)
            {
                throw new HRException("Failed to save HRElement from " + fileName, e, false);
            }
            
        }

        // Copies all fields from this under specific root in another HRElement to this
        public void CopyFieldToFieldUnder(HRElementImpl other, String root, bool copyHistory)
        {
            // For each typed entry here whose path begins with `root`, the value at the same path
            // in `other` is copied. Matching is a plain string prefix, so "HRE/Common" also
            // matches "HRE/CommonX".
            for (int i=0; i<GetNbEntries(); i++)
            {
                String path = GetEntryAt(i);
                if (path.StartsWith(root))
                {
                    if (IsEntryAt(i))
                    {
                        try
                        {
                            String srcVal = other.GetEntryValueAt(path);
                            // The force flag bypasses only the write-protection flag; type
                            // validation still runs.
                            SetEntryValueAtForce(path, srcVal);
                        }
                        catch (HRException)
                        {
                        }
                    }
                }
            }
            if (copyHistory)
            {
                List<String> h;
                List<String> t;
                other.GetHistories(out h, out t);
                for (int i=0; i<h.Count; i++)
                {
                    // Each History node of `other` is copied under this `HRE` with its original
                    // name, placed after the existing children.
                    this.AppendOther(other, h[i], "HRE", false);
                }
            }
        }

        // Reduce nb histories until specified nb
        public void DeleteHistory(String user, int nbToLeave)
        {

            // Find nb histories - don't do anything if they're already <= from nbToLeave
            List<String> h, t;
            this.GetHistories(out h, out t);
            // Nothing happens when the element already has `nbToLeave` histories or fewer.
            if (h.Count <= nbToLeave) return;

            // Suppress oldest histories until we reach nbToLeave
            for (int i=0; i<h.Count-nbToLeave; i++)
            {
                // Lookup goes by name on each pass, because the rebuild after each removal shifts
                // indices.
                int i1 = this.GetEntryIndex(h[i]);
                this.nodes[i1].ParentNode.RemoveChild(this.nodes[i1]);
                this.nodes = new List<XmlNode>();
                HRTools.GetAllNodesRecursive(commonDoc.DocumentElement, nodes);
            }

            // Renumber remaining histories
            for (int i=h.Count-nbToLeave; i<h.Count; i++)
            {
                int i1 = this.GetEntryIndex(h[i]);
                // Only the first child of the old History node moves into the renamed one; the old
                // History node's attributes are not carried over.
                XmlNode child = this.nodes[i1].RemoveChild(this.nodes[i1].FirstChild);
                XmlNode parent = nodes[i1].ParentNode;
                // Renumbers from zero: in the example above, History3 becomes History0 and
                // History4 becomes History1.
                XmlElement hin = commonDoc.CreateElement("History"+(i-(h.Count-nbToLeave)));
                hin.AppendChild(child);
                parent.ReplaceChild(hin, this.nodes[i1]);
                this.nodes = new List<XmlNode>();
                HRTools.GetAllNodesRecursive(commonDoc.DocumentElement, nodes);
            }
        }

        //
        // Accessors / Modifiers
        //

        //
        // Get element at index ref
        //
        private XmlNode GetNodeAt(int i)
        {
            // No check is made: -1 or an out-of-range index throws `ArgumentOutOfRangeException`,
            // which is how a missing path surfaces in callers that skip the -1 test.
            return nodes[i];
        }

        //
        // Get number of entries in this element
        //
        public int GetNbEntries()
        {
            return nodes.Count; 
        }

        //
        // Get entry at a reference (path)
        //
        public String GetEntryAt(int i)
        {
            // The path string is produced by `HRTools.GetNodePath`, and callers feed it back into
            // `ContainsEntry`.
            return HRTools.GetNodePath(GetNodeAt(i));
        }

        //
        // Add an entry under a parent, or before/after an existing entry
        //
        public void AddEntry(String parent, String beforeThisEntry, String name, String type)
        {
            // Inserts the new entry before `beforeThisEntry`, or under `parent` when that is
            // given.
            AddEntry(parent, beforeThisEntry, null, name, type);
        }

        public void AddEntry(String parent, String beforeThisEntry, String afterThisEntry, String name, String type)
        {
            // Non-short-circuit & is used, so all three arguments are tested; only the all-null
            // case throws. If more than one is set, each `AppendNode` call imports and inserts its
            // own copy.
            if (parent == null & beforeThisEntry == null & afterThisEntry == null)
            {
                throw new HRException("parent xor beforeThisEntry xor afterThisEntry must be true", false);
            }

            XmlElement node = commonDoc.CreateElement(name);

            // The `t` attribute is what makes the node a typed entry for `IsEntryAt` and
            // `SetEntryValueAt`.
            if (type != null)
            {
                XmlAttribute attrib = commonDoc.CreateAttribute("t");
                attrib.Value = type;
                node.Attributes.Append(attrib);
            }

            if (parent != null)
            {
                AppendNode(parent, node, 0);
            }
            if (beforeThisEntry != null)
            {
                AppendNode(beforeThisEntry, node, -1);
            }
            if (afterThisEntry != null)
            {
                AppendNode(afterThisEntry, node, 1);
            }
        }


        //
        // Delete an entry
        //
        public void SuppressEntry(String entry)
        {
            // A missing path gives -1 and throws `ArgumentOutOfRangeException` from `GetNodeAt`.
            SuppressEntryAt(GetEntryIndex(entry));
        }

        public void SuppressEntryAt(int i)
        {
            // Removes the whole subtree. The index is then rebuilt, so every later index shifts
            // down by the number of removed nodes.
            if (GetNodeAt(i).ParentNode == null) throw new HRException("Can't delete root node (ore node with no parent)", false);
            GetNodeAt(i).ParentNode.RemoveChild(GetNodeAt(i));
            XmlNode root = commonDoc.DocumentElement;
            nodes = new List<XmlNode>();
            HRTools.GetAllNodesRecursive(root, nodes);
        }

        //
        // Return an element value from a reference
        //
        public String GetEntryValueAt(String entry)
        {
            // Unlike the index overload, a missing path throws `HRException`.
            int i = ContainsEntry(entry);
            if (i != -1) return GetEntryValueAt(i);
            throw new HRException("Couldn't find entry " + entry, false);
        }

        //
        // Attributes
        //
        public String GetAttributeValueAt(String entry, String attribute)
        {
            // A missing path throws `ArgumentOutOfRangeException` instead of returning null.
            return GetAttributeValueAt(GetEntryIndex(entry), attribute);
        }

        //
        // Can return null if no attribute with specified name is found
        //
        public String GetAttributeValueAt(int ind, String attribute)
        {
            // Returns null only when the node exists and simply lacks the attribute.
            XmlNode node = nodes[ind];
            XmlAttribute prop = (XmlAttribute)node.Attributes.GetNamedItem(attribute);
            if (prop == null) return null;
            return prop.Value;
        }

        //
        // Set attribute value - if force=true, create it
        //
        public void SetAttributeValueAt(String entry, String attribute, String value, bool force)
        {
            // With `force`, a new attribute replaces any existing one of that name through
            // `SetNamedItem`. Without it, the attribute must already exist, or a null dereference
            // follows.
            int ind = GetEntryIndex(entry);
            XmlNode node = nodes[ind];
            XmlAttribute prop = null;
            if (force)
            {
                prop = commonDoc.CreateAttribute(attribute);
                node.Attributes.SetNamedItem(prop);
            }
            else
            {
                prop = (XmlAttribute)node.Attributes.GetNamedItem(attribute);
            }
            prop.Value = value;
        }

        //
        // Get Entry Index
        //
        public int GetEntryIndex(string entry)
        {
            // Same as `ContainsEntry`, returning -1 when the path is not found.
            return ContainsEntry(entry);
        }

        //
        // Gets value at node
        //
        public String GetEntryValueAt(int i)
        {
            // For list entries, the value is the `nb` count and not the text. A node with t="wl"
            // nb="3" returns "3".
            if (GetNodeAt(i).Attributes.GetNamedItem("t") != null)
            {
                String t = GetNodeAt(i).Attributes.GetNamedItem("t").InnerText;
                if (t[1] == 'l' && GetNodeAt(i).Attributes.GetNamedItem("nb") != null)
                {
                    String val = GetNodeAt(i).Attributes.GetNamedItem("nb").InnerText;
                    return val;
                }
            }
            // Otherwise `InnerText` is returned, the concatenated text of all descendants.
            return GetNodeAt(i).InnerText;
        }

        //
        // Is it a list entry
        //
        public bool IsListEntryAt(int i)
        {
            // This test is stricter than the `[1] == 'l'` checks elsewhere: the type after the
            // first character must be exactly "l", as in "wl".
            if (GetNodeAt(i).Attributes.GetNamedItem("t") != null)
            {
                String t = GetNodeAt(i).Attributes.GetNamedItem("t").InnerText;
                if (t.Substring(1) == "l")
                    return true;
            }
            return false;
        }

        //
        // Checks that entry exits and return it's index
        // Entry is Path/Name
        //
        public int ContainsEntry(String entry)
        {
            // The path is evaluated as XPath from the document, and the first match wins.
            // Malformed XPath throws. A node present in the tree but not yet indexed returns -1.
            XmlNode node = commonDoc.SelectSingleNode(entry);
            if (node != null)
                return nodes.IndexOf(node);
            else
                return -1;
        }

        //
        // Set an entry from a reference (path)
        //
        public void SetEntryValueAtForce(String entry, String val)
        {
            // Used for copying and history cleanup, where write-protected fields must still be
            // set.
            int i = ContainsEntry(entry);
            if (i != -1)
            {
                SetEntryValueAt(i, val, true);
                return;
            }
            throw new HRException("Couldn't find entry " + entry, false);
        }

        public void SetEntryValueAt(String entry, String val)
        {
            // Respects write protection; a missing path throws `HRException`.
            int i = ContainsEntry(entry);
            if (i != -1)
            {
                SetEntryValueAt(i, val, false);
                return;
            }
            throw new HRException("Couldn't find entry " + entry, false);
        }

        public void SetEntryValueAt(int i, String t)
        {
            SetEntryValueAt(i, t, false);
        }

        // Non public interface to be used for checking purposes only
        
        // Checks whether at a specified index there is a typed entry
        private bool IsEntryAt(int i)
        {
            // An entry counts as typed exactly when it carries a `t` attribute, whatever its
            // value.
            String name = GetNodeAt(i).Name;
            if (GetNodeAt(i).Attributes.GetNamedItem("t") == null) return false;
            return true;
        }

        // Set entry value with force override, for history cleanup only
        private void SetEntryValueAt(int i, String t, bool force)
        {
            // The first character of `t` is the write flag ('w' means writable, unless forced).
            // The rest is the type code that selects the validation below. Unknown codes are
            // stored without checks.
            String name = GetNodeAt(i).Name;
            if (GetNodeAt(i).Attributes.GetNamedItem("t") == null) throw new HRException("This field isn't an entry (" + name + ")", false);
            String type = GetNodeAt(i).Attributes.GetNamedItem("t").InnerText;
            if (!force && type[0] != 'w') throw new HRException("This field is write protected (" + name + ")", false);
            type = type.Substring(1);

            // Check fields validity
            if (type == "nln" && t.Length > 0)
            {
                // An optional link may be empty, but when non-empty it must contain '(' and end
                // with ')'. "Bob(P_1)" passes and "Bob" fails.
                if (!t.EndsWith(")") || t.IndexOf("(") < 0) throw new HRException("Links must have format 'uiName(inName)' for (" + name + ")", false);
            }
            if (type == "ln")
            {
                // A required link must be both non-empty and in "ui(in)" form.
                if (t == null || t.Length == 0) throw new HRException("Links can't be null for (" + name + ")", false);
                if (!t.EndsWith(")") || t.IndexOf("(") < 0) throw new HRException("Links must have format 'uiName(inName)' for (" + name + ")", false);
            }
            if (type == "s")
            {
                if (t == null || t.Length == 0) throw new HRException("Non null string expected for (" + name + ")", false);
            }
            if (!ignoreUnitsCheck && type == "m")
            {
                // The value must carry units in parentheses, and the part before '(' must parse as
                // an invariant float.
                if (!t.EndsWith(")") || t.IndexOf("(") < 0) throw new HRException("Money format '43.32($)' expected for (" + name + ")\nUse Units area to assign units.", false);
                try
                {
                    // "43.32($)" splits on '(' and ')' into "43.32", "$", "", and the first part
                    // is parsed.
                    String tp = t.Split(new char[2] { '(', ')' })[0];
                    float g = float.Parse(tp, NumberFormatInfo.InvariantInfo);
                }
                catch (Exception e)
                {
                    throw new HRException("Money format '43.32($)' expected for (" + name + ")", e, false);
                }
            }
            if (type == "i")
            {
                try
                {
                    // Parsed only to validate; `Int32.Parse` uses the current culture.
                    int g = Int32.Parse(t);
                }
                catch (Exception e)
                {
                    throw new HRException("Integer expected for (" + name + ")", e, false);
                }
            }
            if (type == "i-i")
            {
                try
                {
                    // "3-7" yields 3 and 7. "5" has no second part and fails. "-3-7" splits into
                    // "", "3", "7", and parsing "" fails.
                    int g1 = Int32.Parse(t.Split(new char[1] { '-' })[0]);
                    int g2 = Int32.Parse(t.Split(new char[1] { '-' })[1]);
                }
                catch (Exception e)
                {
                    throw new HRException("Integer-Integer expected for (" + name + ")", e, false);
                }
            }
            if (type == "r")
            {
                try
                {
                    // The invariant culture is used, so the decimal separator must be '.'.
                    float g = Single.Parse(t, NumberFormatInfo.InvariantInfo);
                }
                catch (Exception e)
                {
                    throw new HRException("Real expected for (" + name + ")", e, false);
                }
            }
            if (type == "l")
            {
                // check arguments
                int nb;
                try
                {
                    // For lists, the value is the new item count, not text.
                    nb = Int32.Parse(t);
                }
                catch (Exception e)
                {
                    throw new HRException("Integer expected (" + name + ")", e, false);
                }

                // Just changing list size - recover node names & clear all subnodes up to this limit
                try
                {
                    // Get entry node in metadata
                    XmlNode metaNode = null;
                    {
                        String mName = GetMetaElementName();
                        HRElementImpl hrMeta = null;
                        // A fresh meta instance is built through the factory to get the list's
                        // item template from the meta definition.
                        hrMeta = new HRElementImpl(HRTools.GetHRElemFactoryWS().Instantiate(mName,"UnknownUser","UnknownCorp"));
                        String fName = HRTools.GetNodePath(GetNodeAt(i));
                        String[] subparts = fName.Split('/');
                        fName = "";
                        // Numbered item segments under a "...List" segment are mapped back to the
                        // template name. "HRE/Person/ChildList/Child2/ToyList" becomes
                        // "HRE/Person/ChildList/Child/ToyList".
                        for (int k = 0; k < subparts.Length - 1; k++)
                        {
                            if (subparts[k].EndsWith("List"))
                            {
                                String before = subparts[k].Substring(0, subparts[k].Length - 4);
                                if (subparts[k + 1].StartsWith(before)) subparts[k + 1] = before;
                            }
                            fName = fName + subparts[k] + "/";
                            if (k == subparts.Length - 2) fName += subparts[k + 1];
                        }
                        int ind = hrMeta.ContainsEntry(fName);
                        if (ind == -1) throw new HRException("Failed to find entry " + fName + " in MetaElement", false);
                        metaNode = hrMeta.GetNodeAt(ind);
                    }

                    XmlNode elementNode = GetNodeAt(i);

                    // The meta list node must hold exactly one child, which serves as the item
                    // template.
                    if (metaNode.ChildNodes.Count != 1) throw new HRException("List should contain only 1 entry", false);

                    if (GetNodeAt(i).Attributes.GetNamedItem("nb") == null) throw new HRException("Error in reading list size", false);
                    // Children beyond the recorded `nb` are dropped first, then the list is cut
                    // down to or grown up to the new size.
                    int nbElemInList = Int32.Parse(GetNodeAt(i).Attributes.GetNamedItem("nb").InnerText);

                    // remove nodes beyond recorded list size
                    while (elementNode.ChildNodes.Count > nbElemInList)
                    {
                        elementNode.RemoveChild(elementNode.LastChild);
                    }
                    // remove last remaining nodes
                    while (elementNode.ChildNodes.Count > nb)
                    {
                        elementNode.RemoveChild(elementNode.LastChild);
                    }

                    // Add nodes after renaming it (unique aspect)
                    while (elementNode.ChildNodes.Count < nb)
                    {
                        // Each new item is named after the template plus the current count. A
                        // template "Child" with 2 items present adds "Child2", then "Child3". Its
                        // children and attributes are copied from the template.
                        XmlNode listelt = commonDoc.ImportNode(metaNode.ChildNodes[0], true);
                        XmlNode nv = commonDoc.CreateElement(listelt.Name+elementNode.ChildNodes.Count);
                        // Clone the childnodes and attributes of the element
                        for (int j = 0; j < listelt.ChildNodes.Count; j++)
                        {
                            nv.AppendChild(listelt.ChildNodes[j].CloneNode(true));
                        }
                        for (int j = 0; j < listelt.Attributes.Count; j++)
                        {
                            nv.Attributes.Append((XmlAttribute)listelt.Attributes[j].CloneNode(true));
                        }
                        elementNode.AppendChild(nv);
                    }
                    if (elementNode.ChildNodes.Count != nb) throw new HRException("Error in list size adjustement", false);

                    // finally, keep track of List size 
                    if (GetNodeAt(i).Attributes.GetNamedItem("nb") == null) throw new HRException("Error in writting new list size", false);
                    // `nb` keeps the size that `GetEntryValueAt` reports for this list.
                    GetNodeAt(i).Attributes.GetNamedItem("nb").InnerText = "" + nb;
                    
                    // rebuild nodes
                    XmlNode root = commonDoc.DocumentElement;
                    nodes = new List<XmlNode>();
                    // The rebuild is needed because items were added or removed.
                    HRTools.GetAllNodesRecursive(root, nodes);
                }
                catch (Exception e)
                {
                    // Every failure, including `HRException`, is rewrapped here.
                    throw new HRException("Failed to add entry to list", e, false);
                }
                // List entries never set `InnerText`.
                return;
            }

            // Setting `InnerText` replaces all child content of the node with a single text node.
            GetNodeAt(i).InnerText = t;
        }

        //
        // Returns the name of the MetaElement this element is built from
        //
        public String GetMetaElementName()
        {
            // Returns the second segment of the first entry, in index order, whose path has the
            // form HRE/<x>/... where x is neither "Common" nor "History". "HRE/Person/Age" gives
            // "Person".
            for (int i = 0; i < GetNbEntries(); i++)
            {
                String[] parts = GetEntryAt(i).Split('/');
                if (parts.Length >= 2 && parts[0] == "HRE" && parts[1] != "Common" && parts[1] != "History")
                {
                    return parts[1];
                }
            }
            throw new HRException("Failed to find MetaElement name", false);
        }

        public void RemapLNs(String[] oldNames, String[] newNames)
        {
            for (int i=0; i<GetNbEntries(); i++)
            {
                if (GetAttributeValueAt(i, "t") != null)
                {
                    // Matches both "ln" and "nln" types through the suffix.
                    if (GetAttributeValueAt(i, "t").EndsWith("ln"))
                    {
                        // Indexes newNames at the position where the current link appears in
                        // oldNames. A link that is not found there is left as it is.
                        int po = Array.IndexOf(oldNames, GetEntryValueAt(i));
                        if (po < 0) continue;
                        // The new value is the part `GetUNFromUI` extracts from the current value,
                        // followed by the part `GetINFromUI` extracts from the new name, in
                        // parentheses.
                        String ne = HRTools.GetUNFromUI(GetEntryValueAt(i)) + "(" + HRTools.GetINFromUI(newNames[po]) + ")";
                        // The non-forced setter is used, so write-protected links throw.
                        SetEntryValueAt(i, ne);
                    }
                }
            }
        }

        //
        // Return entries under specified entry
        //
        public List<String> GetAllEntriesUnderEntry(String entry)
        {
            List<String> ret = new List<String>();
            for (int i = 0; i < GetNbEntries(); i++)
            {
                // The "/" suffix keeps this to strict descendants and excludes siblings that
                // merely share a prefix. Results follow index order.
                if (GetEntryAt(i).StartsWith(entry + "/"))
                {
                    ret.Add(GetEntryAt(i));
                }
            }
            return ret;
        }

        //
        // Return the list of MetaElement name used by this element
        //
        public String GetAllUsedMetas(bool skipBasic)
        {
            // Builds a string of second path segments, each followed by ';'. With `skipBasic`
            // true, entries HRE/Common/Name and HRE/Person/Age give "Person;".
            String ret = "";
            for (int i = 0; i < GetNbEntries(); i++)
            {
                if (GetEntryAt(i).StartsWith("HRE/"))
                {
                    if (!skipBasic || (
                        !GetEntryAt(i).StartsWith("HRE/Common") &&
                        !GetEntryAt(i).StartsWith("HRE/Customisation") &&
                        !GetEntryAt(i).StartsWith("HRE/History")))
                    {
                        String[] subParts = GetEntryAt(i).Split('/');
                        String meta = subParts[1];
                        // Duplicates are detected by substring search in the string built so far.
                        if (ret.IndexOf(meta) < 0)
                        {
                            ret += meta + ";";
                        }
                    }
                }
            }
            return ret;
        }

        // Compares entries of Name, Status and the MetaElement part only
        public bool IsIdenticalTo(HRElementImpl elem)
        {
            // Checks only `elem`'s Name, Status and meta entries against the same paths here.
            // Entries that exist only in this element are never compared.
            for (int i = 0; i < elem.GetNbEntries(); i++)
            {
                String path = elem.GetEntryAt(i);
                if (path.StartsWith("HRE/Common/Name") ||
                    path.StartsWith("HRE/Common/Status") ||
                    path.StartsWith("HRE/" + GetMetaElementName()))
                {
                    String po1 = elem.GetEntryValueAt(i);
                    // Throws `HRException` if this element lacks a path that `elem` has.
                    String po2 = GetEntryValueAt(path);

                    // C# string `!=` compares values, so two different string objects with equal
                    // text count as identical.
                    if (po2 != po1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

    }
}
