/*
 * Internal operation codes valued at their suffix: None is 0, and the rest lie between 215 and 255
 * in no sorted order.
 */
namespace PelnoTia.Internal
{
    internal enum OperationCode : int
    {
        None = 0,
        Code250 = 250,
        Code255 = 255,
        Code230 = 230,
        Code229 = 229,
        Code228 = 228,
        Code227 = 227,
        Code226 = 226,
        Code225 = 225,
        Code254 = 254,
        Code253 = 253,
        Code252 = 252,
        Code251 = 251,
        /// <summary>
        /// This alias shares 250 with Code250, so the two compare equal, and ToString of 250 may
        /// return either name.
        /// </summary>
        Code250Alias = 250,
        Code248 = 248,
        Code222 = 222,
        Code221 = 221,
        Code220 = 220,
        Code219 = 219,
        Code218 = 218,
        Code217 = 217,
        Code216 = 216,
        Code215 = 215,
    }
}
