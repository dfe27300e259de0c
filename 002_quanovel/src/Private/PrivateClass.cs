/*
 * Holds a fixed set of parameterless methods that each return one constant string and touch no
 * state, so every call gives the same value and needs no setup or call order. Four entries, I, i,
 * J and j, are composite format strings with the slots {0} and {1}; the rest contain no braces.
 */
namespace Private
{
    /// <summary>
    /// The library's hidden message table. Each entry gives no readable text, only a neutral marker:
    /// its own name, with the two placeholders that the callers of I, i, J and j fill.
    /// </summary>
    internal static class PrivateClass
    {
        /// <summary>
        /// Returns its literal unchanged; passing it to string.Format with arguments gives the same
        /// text back, since it has no format items.
        /// </summary>
        internal static string A() { return "A"; }
        internal static string aA() { return "aA"; }
        internal static string aa() { return "aa"; }
        internal static string aB() { return "aB"; }
        internal static string ab() { return "ab"; }
        internal static string aC() { return "aC"; }
        internal static string ac() { return "ac"; }
        internal static string aD() { return "aD"; }
        internal static string ad() { return "ad"; }
        internal static string aE() { return "aE"; }
        internal static string ae() { return "ae"; }
        /// <summary>
        /// Holds two format items, so a caller formatting it needs at least two arguments:
        /// string.Format(I(), 5, "x") gives "I 5 x", while passing only one argument makes
        /// string.Format throw FormatException.
        /// </summary>
        internal static string I() { return "I {0} {1}"; }
        internal static string i() { return "i {0} {1}"; }
        internal static string J() { return "J {0} {1}"; }
        internal static string j() { return "j {0} {1}"; }
        /// <summary>
        /// From here to the end each entry is again a plain literal with no format items, like
        /// those above I.
        /// </summary>
        internal static string K() { return "K"; }
        internal static string k() { return "k"; }
        internal static string L() { return "L"; }
        internal static string l() { return "l"; }
        internal static string M() { return "M"; }
        internal static string m() { return "m"; }
        internal static string N() { return "N"; }
        internal static string n() { return "n"; }
        internal static string O() { return "O"; }
        internal static string o() { return "o"; }
        internal static string P() { return "P"; }
        internal static string p() { return "p"; }
        internal static string Q() { return "Q"; }
        internal static string q() { return "q"; }
        internal static string R() { return "R"; }
        internal static string r() { return "r"; }
        internal static string S() { return "S"; }
        internal static string s() { return "s"; }
        internal static string T() { return "T"; }
        internal static string t() { return "t"; }
        internal static string U() { return "U"; }
        internal static string u() { return "u"; }
        internal static string V() { return "V"; }
        internal static string v() { return "v"; }
        internal static string W() { return "W"; }
        internal static string w() { return "w"; }
        internal static string X() { return "X"; }
        internal static string x() { return "x"; }
        internal static string Y() { return "Y"; }
        internal static string y() { return "y"; }
        internal static string Z() { return "Z"; }
        internal static string z() { return "z"; }
    }
}
