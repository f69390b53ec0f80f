/*
 * Exception types for the script interpreter. HRScriptExc is an HRException that carries an
 * integer code in tp, and all three of its constructors give it the title "Compile time error".
 * HRScriptCtrl is a plain Exception that carries a type string and an optional value.
 */
using System;
using vallera.system;
namespace csinterpretor {

    public class HRScriptExc : HRException {

        public int tp;

        /// <summary>
        /// Uses a fixed message and passes false, so nothing is shown in the GUI.
        /// </summary>
        public HRScriptExc(int t)
            : base("Exiting script", "Compile time error", false) {
            tp = t;
        }

        public HRScriptExc(string message, int t)
            : base(message, "Compile time error", true) {
            tp = t;
        }

        public HRScriptExc(string message, int t, bool b)
            : base(message, "Compile time error", b) {
            tp = t;
        }
    }

    // ctrl exceptions:
    // break
    // continue
    // exit
    // return

    public class HRScriptCtrl : Exception {

        public string type;
        public object value;

        public HRScriptCtrl(string t) {
            type = t;
        }

        public HRScriptCtrl(string t, object v) {
            type = t;
            value = v;
        }
    }
}
