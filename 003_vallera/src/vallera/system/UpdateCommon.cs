using System;

using vallera.element_manager;


namespace vallera.system {
    class UpdateCommon {

        #region Version Updates

        // SetEntryValueAt any Entry that was not existant until that version
        public static void From1To2(HRElementImpl oldElem) {
            // Adds the Status entry introduced in version 2 and starts it empty.
            oldElem.AddEntry("HRE/Common", null, "Status", "wns");
            oldElem.SetEntryValueAt("HRE/Common/Status", "");
        }

        /// <summary>
        /// No data change for this step, but it must exist so UpdateElement can find it by name and
        /// move the version on.
        /// </summary>
        public static void From2To3(HRElementImpl oldElem) {
        }

        #endregion

    }
}
