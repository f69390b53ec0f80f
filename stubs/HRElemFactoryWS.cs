// Stand-in for the remote element factory web service (HRElemFactoryWS.asmx) that HRWrapperTools
// reaches when HRConfig.connected is true. No server is here: each call runs the same service code
// in this process (HRElementFactoryImpl.GetInstance()). Url, Timeout and ConnectionGroupName are
// kept but not used.
using System;
using vallera.element_manager;

namespace HRElemFactoryWS_stub
{
    /// <summary>
    /// A generated web service proxy throws when the server can't be reached or returns a SOAP
    /// fault, while in this stub each method returns or throws whatever the in-process factory
    /// does.
    /// </summary>
    public class HRElemFactoryWS
    {
        public string Url;
        public int Timeout;
        public string ConnectionGroupName;

        private static HRElementFactoryImpl Factory()
        {
            return HRElementFactoryImpl.GetInstance();
        }

        public int GetNbMetaElementFiles()
        {
            return Factory().GetNbMetaElementFiles();
        }

        public string GetMetaElementFileAt(int i)
        {
            return Factory().GetMetaElementFileAt(i);
        }

        public string[] GetElementFilesFromMetaUI(string metaElementName, string hrCorp)
        {
            return Factory().GetElementFilesFromMetaUI(metaElementName, hrCorp);
        }

        public string[] GetElementFilesFromMetaUICategories(string[] metaElementNameCats, string hrCorp)
        {
            return Factory().GetElementFilesFromMetaUICategories(metaElementNameCats, hrCorp);
        }

        public string[] GetElementFilesContainingEntryUI2(string[] metas, string[][] matcher, string hrCorp)
        {
            return Factory().GetElementFilesContainingEntryUI2(metas, matcher, hrCorp);
        }

        public string[] GetElementFilesContainingEntryUI2RegEx(string[] metas, string[][] matcher, string hrCorp)
        {
            return Factory().GetElementFilesContainingEntryUI2RegEx(metas, matcher, hrCorp);
        }

        public string[] GetElementFilesContainingEntryUI2Intuitive(string[] metas, string[][] matcher, string hrCorp)
        {
            return Factory().GetElementFilesContainingEntryUI2Intuitive(metas, matcher, hrCorp);
        }

        public string[] GetElementFilesLinkedTo(string linkedToUI, string name)
        {
            return Factory().GetElementFilesLinkedTo(linkedToUI, name);
        }

        public byte[] GetElementUI(string element)
        {
            return Factory().GetElementUI(element);
        }

        public byte[] GetElementIN(string element)
        {
            return Factory().GetElementIN(element);
        }

        public string CreateElement(string metaElement, string user, string hrCorp, string transaction)
        {
            return Factory().CreateElement(metaElement, user, hrCorp, transaction);
        }

        public byte[] Instantiate(string metaElementName, string user, string hrCorp)
        {
            return Factory().Instantiate(metaElementName, user, hrCorp);
        }

        public string CreateLink1to1Element(string e1UI, string e2UI, string name, string user, string hrCorp, string transaction)
        {
            return Factory().CreateLink1to1Element(e1UI, e2UI, name, user, hrCorp, transaction);
        }

        public void DeleteElementUI(string element)
        {
            Factory().DeleteElementUI(element);
        }

        public void SaveElementUI(string userName, string elemNameUI, byte[] xmlData, string transaction)
        {
            Factory().SaveElementUI(userName, elemNameUI, xmlData, transaction);
        }

        public void RollbackElementUI(string userName, string elemNameUI, string selectedHistory, string selectedTransaction)
        {
            Factory().RollbackElementUI(userName, elemNameUI, selectedHistory, selectedTransaction);
        }

        public void AddAttachment(string attachmentFileName, byte[] bytes)
        {
            Factory().AddAttachment(attachmentFileName, bytes);
        }

        public byte[] GetAttachment(string attachmentFileName)
        {
            return Factory().GetAttachment(attachmentFileName);
        }

        public void DeleteAttachment(string attachmentFileName)
        {
            Factory().DeleteAttachment(attachmentFileName);
        }

        public string[] GetAllMetaElementNames()
        {
            return Factory().GetAllMetaElementNames();
        }

        public byte[] GetMetaElementContent(string name)
        {
            return Factory().GetMetaElementContent(name);
        }
    }
}
