using System;
using vallera.system;

namespace csinterpretor
{
    /// <summary>
    /// Runs a script function pointer on another thread, reporting script errors the same way event
    /// handlers do.
    /// </summary>
    public class RHSFunctionPtrThread
    {
        private CsInterpretor csInterpretor;
        private RHSFunctionPtr func;
        private int tokenPos;

        public RHSFunctionPtrThread(CsInterpretor csI, RHSFunctionPtr f, int tp)
        {
            csInterpretor = csI;
            tokenPos = tp;
            func = f;
        }

        public void Run()
        {
            try
            {
                // Null argument types and values mean the function is called with no parameters.
                // Its scope is passed on instead of being set as currentScope, which the script's
                // own thread uses meanwhile.
                csInterpretor.ExecuteFunction(func.fName, func.fScope, null, null, tokenPos, true);
            }
            catch (HRScriptExc e)
            {
                Tokeniser tokeniser = csInterpretor.tokeniser;

                tokeniser.GetTokenPos(e.tp, ref csInterpretor.errorTokenPos, ref csInterpretor.errorTokenLength);

                // GetCharPos returns "line;column"; index 0 is the line.
                int lineNumber = int.Parse(tokeniser.GetCharPos(e.tp).Split(new char[] { ';' })[0]);
                int column = int.Parse(tokeniser.GetCharPos(e.tp).Split(new char[] { ';' })[1]);

                if (!HRLogger.GUIQuestion("Compile error at line=" + lineNumber + " column=" + column +
                    " (selected in editor after exit, or click cancel to avoid selection on exit).",
                                      "Compile time error"))
                {
                    // Cancel clears the error position, so the editor marks nothing.
                    csInterpretor.errorTokenPos = -1;
                    csInterpretor.errorTokenLength = -1;
                }
            }
        }
    }
}
