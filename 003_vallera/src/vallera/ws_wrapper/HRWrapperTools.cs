/*
 * Runs a named operation on the local support and element-factory objects or, when
 * HRConfig.connected is true, on new web-service proxies, calling the method by name through
 * reflection. SuperWrapper repeats the call on certain transient failures, recognised by exception
 * type and message text, and rethrows anything else. Progress and problems are reported through
 * HRLogger.
 */
using System;
using System.Threading;
using vallera.system;
using System.Net;

namespace vallera.ws_wrapper
{
    public class HRWrapperTools
    {
        // nb of trials before an exception is raised (befor first attempt)
        private const int nbTries = 2;
        /// <summary>
        /// Counter appended to each proxy's connection group name, so each new proxy gets its own
        /// group and does not share pooled connections with earlier proxies.
        /// </summary>
        private static int grpNameCnt;
        private static object GetHRSupportWS()
        {
            if (HRConfig.connected == false)
            {
                return HRTools.GetHRSupport();
            }
            else
            {
                HRSupportWS_stub.HRSupportWS ws = new HRSupportWS_stub.HRSupportWS();
                ws.ConnectionGroupName = "trash" + grpNameCnt++;
                ws.Url = HRConfig.wsUrl + "HRSupportWS.asmx";
                // The timeout is in milliseconds; 1,000,000 ms is about 16.7 minutes.
                ws.Timeout = 1000000;
                return ws;
            }
        }

        private static object GetHRElemFactoryWS()
        {
            if (HRConfig.connected == false)
            {
                return HRTools.GetHRElementFactory();
            }
            else
            {
                HRElemFactoryWS_stub.HRElemFactoryWS ws = new HRElemFactoryWS_stub.HRElemFactoryWS();
                ws.ConnectionGroupName = "trash" + grpNameCnt++;
                ws.Url = HRConfig.wsUrl + "HRElemFactoryWS.asmx";
                ws.Timeout = 1000000;
                return ws;
            }
        }

        /// <summary>
        /// methodName must name exactly one public method of the target's type; parameters are
        /// passed to it in order.
        /// </summary>
        public static object SuperWrapperSupportWS(String methodName, params Object[] parameters)
        {
            return SuperWrapper(methodName, parameters, "SupportWS");
        }

        public static object SuperWrapperElemFactoryWS(String methodName, params Object[] parameters)
        {
            return SuperWrapper(methodName, parameters, "ElemFactoryWS");
        }

        /// <summary>
        /// Checks exceptions (potentially transient) raised while transiting data through
        /// the WS and copes with them by trying a second time if needed.
        /// </summary>
        private static Object SuperWrapper(String methodName, Object[] parameters, String whichWS)
        {
            // nbTry counts retries. With nbTries at 2 a call runs at most three times: a failure
            // at 0 moves it to 1, a failure at 1 moves it to 2, and the third failure is rethrown.
            int nbTry = 0;
            while (true)
            {
                try
                {
                    HRLogger.DisplayStatus("Start of " + methodName + " (try " + nbTry + ")", 0);
                    HRLogger.DisplayStatus("Start of " + methodName + " (try " + nbTry + ")", 50);
                    Object result = null;
                    if (whichWS.Equals("SupportWS"))
                    {
                        // GetHRSupportWS is called twice: the first object only supplies the type
                        // and the method runs on the second, so in connected mode two proxies are
                        // made and the counter moves by two.
                        result = GetHRSupportWS().GetType().GetMethod(methodName).Invoke(GetHRSupportWS(), parameters);
                    }
                    if (whichWS.Equals("ElemFactoryWS"))
                    {
                        result = GetHRElemFactoryWS().GetType().GetMethod(methodName).Invoke(GetHRElemFactoryWS(), parameters);
                    }
                    HRLogger.DisplayStatus("Finished operation", 100);
                    // no exception thrown. we don't try again.
                    return result;
                }
                catch (WebException exe)
                {
                    HRLogger.GUIInfo("Trying to manage this exception : " + exe.Message, "Server pb");
                    // Only this keep-alive message, matched by its text, leads to another try.
                    if (exe.Message.StartsWith("The underlying connection was closed: A connection that was " + 
                        "expected to be kept alive was closed by the server.")
                        && (nbTry < nbTries))
                    {
                        // retry once.
                        // go back in the loop
                        nbTry++;
                    }
                    else
                    {
                        // !(retry once) : throw the exception.
                        throw exe;
                    }
                }
                catch (System.Reflection.TargetInvocationException exe)
                {
                    // checking for inner exception
                    HRLogger.GUIInfo("Trying to manage this exception : " + exe.Message, "Server pb");
                    // Invoke wraps an exception thrown inside the called method in
                    // TargetInvocationException, so the real cause is in InnerException.
                    if (exe.Message.StartsWith("Exception has been thrown by the target of an invocation."))
                    {
                        HRLogger.GUIInfo("Trying to manage this exception (inner) : " +
                            exe.InnerException.Message, "Server pb");
                        // this is the exception that we managed to get
                        if ((exe.InnerException.GetType() == typeof(InvalidOperationException) &&
                            exe.InnerException.Message.StartsWith("There is an error in XML document"))
                        // this is the other one that we want to manage :
                            || (exe.InnerException.GetType() == typeof(WebException) &&
                            exe.InnerException.Message.StartsWith(
                            "The request failed with HTTP status 502: Bad Gateway.")))
                        {
                            // retry.
                            if (nbTry < nbTries)
                            {
                                // go back in the loop
                                nbTry++;
                                // continue starts the next try; with no retries left, or with any
                                // other inner exception, control reaches the rethrow below.
                                continue;
                            }
                        }

                    }
                    // not handled (the only type of exception used against WS in our case.
                    throw exe;
                }
                catch (BadImageFormatException exe)
                {
                    HRLogger.GUIInfo("Trying to manage this exception : " + exe.Message, "Server pb");
                    // A failed assembly load is retried with the same shared counter.
                    if (exe.Message.StartsWith("Could not load file or assembly")
                        && (nbTry < nbTries))
                    {
                        // retry once.
                        // go back in the loop
                        nbTry++;
                    }
                    else
                    {
                        // !(retry once) : throw the exception.
                        throw exe;
                    }
                }
            }
        }
    }
}
