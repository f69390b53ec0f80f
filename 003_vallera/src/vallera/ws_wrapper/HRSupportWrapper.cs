/*
 * Forwards support operations through one shared instance: each method passes its own name as a
 * string plus its arguments in an object array to HRWrapperTools.SuperWrapperSupportWS and casts
 * the returned object. The string selects the remote call, so renaming a method changes nothing
 * unless the string changes too.
 */
using System;
using vallera.system;
using vallera.ws_wrapper;

namespace vallera.ws_wrapper
{
    public class HRSupportWrapper
    {
        private static HRSupportWrapper instance;

        private HRSupportWrapper()
        {
        }

        /// <summary>
        /// Created on the first call and reused afterwards; the private constructor makes this the
        /// only way to get one.
        /// </summary>
        public static HRSupportWrapper GetInstance()
        {
            if (instance == null)
                instance = new HRSupportWrapper();

            return instance;
        }

        public String[] GetEnabledPlugins(String userName, String hrCorp, String password)
        {
            return (String[])HRWrapperTools.SuperWrapperSupportWS("GetEnabledPlugins", new object[] { userName, hrCorp, password});
        }

        public String[] LoadPlugins(int whatString)
        {
            return (String[])HRWrapperTools.SuperWrapperSupportWS("LoadPlugins", new object[] { whatString });
        }

        /// <summary>
        /// Unboxing casts like (bool) and (int) throw on a null or differently typed result, while
        /// the array and string casts let null through.
        /// </summary>
        public bool IsUsingDB()
        {
            return (bool)HRWrapperTools.SuperWrapperSupportWS("IsUsingDB", new object[] { });
        }

        public String GetServerDLLVersion()
        {
            return (String)HRWrapperTools.SuperWrapperSupportWS("GetServerDLLVersion", new object[] { });
        }

        public void GenerateDB(String noUse)
        {
            HRWrapperTools.SuperWrapperSupportWS("GenerateDB", new object[] {noUse });
        }

        public void GenerateXML()
        {
            HRWrapperTools.SuperWrapperSupportWS("GenerateXML", new object[] {});
        }

        public int PerformUpdate(String userName,String corpName)
        {
            return (int)HRWrapperTools.SuperWrapperSupportWS("PerformUpdate", new object[] { userName, corpName });
        }

        public byte[] GetEmptySycnDb()
        {
            return (byte[])HRWrapperTools.SuperWrapperSupportWS("GetEmptySycnDb", new object[] {  });
        }

        public String[] GetAllCorps()
        {
            return (String[])HRWrapperTools.SuperWrapperSupportWS("GetAllCorps", new object[] {  });
        }
    }
}
