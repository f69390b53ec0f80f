/*
 * Adapts a script function to the .NET event handler signature. It stores the interpreter,
 * function name, token position and scope, and on each event runs the function in that scope,
 * passing sender and event args. If the call raises a script error, the error's line and column
 * are shown in a dialog and the error range is kept for selection in the editor.
 */
using System;
using vallera.system;

namespace csinterpretor
{
    public class CSSEventHandler
    {
        private CsInterpretor csInterpretor;
        private string funcName;
        private int tokenPos;
        private Scope scopeToUse;

        public CSSEventHandler(CsInterpretor csI, string fn, int tp, Scope stu)
        {
            csInterpretor = csI;
            funcName = fn;
            tokenPos = tp;
            scopeToUse = stu;

            // Only class or object scopes are accepted; any other scope type throws here, at
            // construction, before any event can fire.
            if (scopeToUse.scopeType != "class" &&
                scopeToUse.scopeType != "object")
            {
                throw new HRScriptExc("Event callback should be called from other function" + tp, tp);
            }
        }

        public void handler(Object sender, System.EventArgs ev)
        {
            Scope oldScope = csInterpretor.currentScope;
            try
            {
                // The captured scope replaces the interpreter's current scope only for this call.
                csInterpretor.currentScope = scopeToUse;

                // The type array mirrors the two values passed: the sender and the event args.
                csInterpretor.ExecuteFunction(funcName, null, new Type[] { typeof(Object), typeof(System.EventArgs) },
                            new Object[] { sender, ev }, tokenPos, true);
            }
            catch (HRScriptExc e)
            {
                Tokeniser tokeniser = csInterpretor.tokeniser;

                tokeniser.GetTokenPos(e.tp, ref csInterpretor.errorTokenPos, ref csInterpretor.errorTokenLength);

                int lineNumber = int.Parse(tokeniser.GetCharPos(e.tp).Split(new char[] { ';' })[0]);
                int column = int.Parse(tokeniser.GetCharPos(e.tp).Split(new char[] { ';' })[1]);

                if (!HRLogger.GUIQuestion("Compile error at line=" + lineNumber + " column=" + column +
                    " (selected in editor after exit, or click cancel to avoid selection on exit).",
                                      "Compile time error"))
                {
                    // Cancelling sets both error fields to -1, so nothing is selected in the
                    // editor.
                    csInterpretor.errorTokenPos = -1;
                    csInterpretor.errorTokenLength = -1;
                }
            }
            finally
            {
                // The old scope is restored after a script error too.
                csInterpretor.currentScope = oldScope;
            }
        }
    }
}
