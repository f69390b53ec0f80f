// Stand-in for the remote support web service (HRSupportWS.asmx) that HRWrapperTools reaches when
// HRConfig.connected is true. No server is here: each call runs the same service code in this
// process (HRSupport.GetInstance()). Url, Timeout and ConnectionGroupName are kept but not used.
using System;
using vallera.system;

namespace HRSupportWS_stub
{
    public class HRSupportWS
    {
        public string Url;
        public int Timeout;
        public string ConnectionGroupName;

        public String[] GetEnabledPlugins(String userName, String hrCorp, String password)
        {
            return HRSupport.GetInstance().GetEnabledPlugins(userName, hrCorp, password);
        }

        public String[] LoadPlugins(int whatString)
        {
            return HRSupport.GetInstance().LoadPlugins(whatString);
        }

        public bool IsUsingDB()
        {
            return HRSupport.GetInstance().IsUsingDB();
        }

        public String GetServerDLLVersion()
        {
            return HRSupport.GetInstance().GetServerDLLVersion();
        }

        public int PerformUpdate(String userName, String corpName)
        {
            return HRSupport.GetInstance().PerformUpdate(userName, corpName);
        }

        public String[] GetAllCorps()
        {
            return HRSupport.GetInstance().GetAllCorps();
        }
    }
}
