/*
 * Holds one process-wide flag and one text value behind static get and set methods; the static
 * constructor sets them to false and an empty string before any of them is first used.
 */
using System;

namespace A
{
    //
    // SessionState
    //
    internal class SessionState {
        public static bool GetFlag() {
            return SessionState.s_Flag;
        }
        public static void SetFlag(bool value) {
            SessionState.s_Flag = value;
        }
        public static string GetText() {
            return SessionState.s_Text;
        }
        public static void SetText(string value) {
            SessionState.s_Text = value;
        }
        private static bool s_Flag;
        private static string s_Text;
        static SessionState() {
            SetFlag(false);
            SetText(String.Empty);
        }
    }
}
