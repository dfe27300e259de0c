/*
 * Byte-sized log levels from OFF (0) to ALL (4); the default is OFF.
 */
namespace PelnoTia.Definitions
{
    ///<summary>Mun通信を開始するためのレベルを設定するパラメータ</summary>
    public enum DebugLevel : byte
    {
        OFF,
        ERROR,
        WARNING,
        INFO,
        ALL
    }
}
