/*
 * Exception whose constructors show the message through HRLogger.GUIInfo when guiDisplay is true.
 * The message is shown at construction time, before anything catches it, titled with the given
 * title or "HRException". The third overload also keeps an inner exception.
 */
using System;

namespace vallera.system {

    [Serializable]
    public class HRException : Exception {

        public HRException(string message, bool guiDisplay)
            : base(message) {
            if (guiDisplay)
                HRLogger.GUIInfo(message, "HRException");
        }

        public HRException(string message, string title, bool guiDisplay)
            : base(message) {
            if (guiDisplay)
                HRLogger.GUIInfo(message, title);
        }

        public HRException(string message, Exception inner, bool guiDisplay)
            : base(message, inner) {
            if (guiDisplay)
                HRLogger.GUIInfo(message, "HRException");
        }
    }
}
