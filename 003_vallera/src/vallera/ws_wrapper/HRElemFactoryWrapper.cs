/*
 * Singleton whose public methods each forward one call to
 * HRWrapperTools.SuperWrapperElemFactoryWS. Each passes the operation name as a string, followed
 * by its own arguments in order, and casts the returned object to its declared type. The method
 * names match the HRElementFactoryImpl calls used in HRDBUpdate, such as
 * GetElementFilesFromMetaUI, Instantiate and SaveElementUI.
 */
namespace vallera.ws_wrapper {
    public class HRElemFactoryWrapper {
        private static HRElemFactoryWrapper instance;

        /// <summary>
        /// Private, so the only instance comes from GetInstance.
        /// </summary>
        private HRElemFactoryWrapper() {

        }

        /// <summary>
        /// Created on the first call and returned on every later one.
        /// </summary>
        public static HRElemFactoryWrapper GetInstance() {
            if (instance == null) {
                instance = new HRElemFactoryWrapper();
            }
            return instance;
        }

        /// <summary>
        /// The forwarded operation name is a string literal, so renaming this C# method does not
        /// change it. The result is unboxed to int, so a null result throws NullReferenceException.
        /// </summary>
        public int GetNbMetaElementFiles() {
            return (int)HRWrapperTools.SuperWrapperElemFactoryWS("GetNbMetaElementFiles");
        }

        /// <summary>
        /// The index i is boxed and passed on unchanged; no range check is done here.
        /// </summary>
        public string GetMetaElementFileAt(int i) {
            return (string)HRWrapperTools.SuperWrapperElemFactoryWS("GetMetaElementFileAt", i);
        }

        public string[] GetElementFilesFromMetaUI(string metaElementName, string hrCorp) {
            return (string[])HRWrapperTools.SuperWrapperElemFactoryWS("GetElementFilesFromMetaUI", metaElementName, hrCorp);
        }

        public string[] GetElementFilesFromMetaUICategories(string[] metaElementNameCats, string hrCorp) {
            return (string[])HRWrapperTools.SuperWrapperElemFactoryWS("GetElementFilesFromMetaUICategories", metaElementNameCats, hrCorp);
        }

        /// <summary>
        /// The three matcher variants differ only in the operation name forwarded; their arguments
        /// are passed identically.
        /// </summary>
        public string[] GetElementFilesContainingEntryUI2(string[] metaElementName, string[][] matcher, string hrCorp) {
            return (string[])HRWrapperTools.SuperWrapperElemFactoryWS("GetElementFilesContainingEntryUI2", metaElementName, matcher, hrCorp);
        }

        public string[] GetElementFilesContainingEntryUI2RegEx(string[] metaElementName, string[][] matcher, string hrCorp) {
            return (string[])HRWrapperTools.SuperWrapperElemFactoryWS("GetElementFilesContainingEntryUI2RegEx", metaElementName, matcher, hrCorp);
        }

        public string[] GetElementFilesContainingEntryUI2Intuitive(string[] metaElementName, string[][] matcher, string hrCorp) {
            return (string[])HRWrapperTools.SuperWrapperElemFactoryWS("GetElementFilesContainingEntryUI2Intuitive", metaElementName, matcher, hrCorp);
        }

        public string[] GetElementFilesLinkedTo(string linkedToUI, string name) {
            return (string[])HRWrapperTools.SuperWrapperElemFactoryWS("GetElementFilesLinkedTo", linkedToUI, name);
        }

        /// <summary>
        /// Element content comes back as raw bytes. The cast throws InvalidCastException if the
        /// result has another type.
        /// </summary>
        public byte[] GetElementUI(string element) {
            return (byte[])HRWrapperTools.SuperWrapperElemFactoryWS("GetElementUI", element);
        }

        public byte[] GetElementIN(string element) {
            return (byte[])HRWrapperTools.SuperWrapperElemFactoryWS("GetElementIN", element);
        }

        public string CreateElement(string metaElement, string user, string hrCorp, string transaction) {
            return (string)HRWrapperTools.SuperWrapperElemFactoryWS("CreateElement", metaElement, user, hrCorp, transaction);
        }

        /// <summary>
        /// Mirrors the factory call that HRDBUpdate wraps in HRElementImpl to read the current
        /// version; here the bytes are returned as they come.
        /// </summary>
        public byte[] Instantiate(string metaElementName, string user, string hrCorp) {
            return (byte[])HRWrapperTools.SuperWrapperElemFactoryWS("Instantiate", metaElementName, user, hrCorp);
        }

        public string CreateLink1to1Element(string e1UI, string e2UI, string name, string user, string hrCorp, string transaction) {
            return (string)HRWrapperTools.SuperWrapperElemFactoryWS("CreateLink1to1Element", e1UI, e2UI, name, user, hrCorp, transaction);
        }

        /// <summary>
        /// Void calls discard whatever object SuperWrapperElemFactoryWS returns.
        /// </summary>
        public void DeleteElementUI(string element) {
            HRWrapperTools.SuperWrapperElemFactoryWS("DeleteElementUI", element);
        }

        /// <summary>
        /// xmlData is passed on as given; HRDBUpdate builds such bytes with SerialiseHRElementImpl
        /// for the factory's SaveElementUI.
        /// </summary>
        public void SaveElementUI(string userName, string elemNameUI, byte[] xmlData, string transaction) {
            HRWrapperTools.SuperWrapperElemFactoryWS("SaveElementUI", userName, elemNameUI, xmlData, transaction);
        }

        public void RollbackElementUI(string userName, string elemNameUI, string selectedHistory, string selectedTransaction) {
            HRWrapperTools.SuperWrapperElemFactoryWS("RollbackElementUI", userName, elemNameUI, selectedHistory, selectedTransaction);
        }

        /// <summary>
        /// Attachments are keyed by file name alone, with no user or corp argument.
        /// </summary>
        public void AddAttachment(string attachmentFileName, byte[] bytes) {
            HRWrapperTools.SuperWrapperElemFactoryWS("AddAttachment", attachmentFileName, bytes);
        }

        public byte[] GetAttachment(string attachmentFileName) {
            return (byte[])HRWrapperTools.SuperWrapperElemFactoryWS("GetAttachment", attachmentFileName);
        }

        public void DeleteAttachment(string attachmentFileName) {
            HRWrapperTools.SuperWrapperElemFactoryWS("DeleteAttachment", attachmentFileName);
        }

        public string[] GetAllMetaElementNames() {
            return (string[])HRWrapperTools.SuperWrapperElemFactoryWS("GetAllMetaElementNames");
        }

        public byte[] GetMetaElementContent(string name) {
            return (byte[])HRWrapperTools.SuperWrapperElemFactoryWS("GetMetaElementContent", name);
        }
    }
}
