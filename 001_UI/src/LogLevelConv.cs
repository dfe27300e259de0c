/// <summary>
/// Logレベルを Bitパターンで保持する Enumの内容を、数値でも扱えるようにするやつ + α
/// </summary>
public static class LogLevelConv {
  /// <summary>
  /// 8bitの整数の立っているビット数を数える
  /// </summary>
  /// <param name="v">数えたい数</param>
  public static int Count8bit(byte v) {
    int tmp = (v & 0x55) + (v >> 1 & 0x55);
    tmp = (tmp & 0x33) + (tmp >> 2 & 0x33);
    return (tmp & 0x0f) + (tmp >> 4 & 0x0f);
  }
  /// <summary>
  /// 整数(0~5)から列挙型への対応テーブル
  /// </summary>
  public static readonly eLogLevel[] FromInt = { eLogLevel.NONE, eLogLevel.Err, eLogLevel.Warn, eLogLevel.Msg, eLogLevel.Verbose, eLogLevel.ALL };
  /// <summary>
  /// 列挙型を0~5の整数に変換。FromInt の逆引き
  /// </summary>
  public static int ToInt(eLogLevel i_eLevel) {
    byte curLv = (byte)i_eLevel;
    if (curLv == 0x00)
      return 0; // -> NONE
    // Smears the highest set bit into every lower bit so popcount gives its position plus one:
    // 0x08 becomes 0x0F, which counts as 4.
    curLv |= (byte)(curLv >> 1);
    curLv |= (byte)(curLv >> 2);
    curLv |= (byte)(curLv >> 4);
    return Count8bit(curLv); // popcntで整数化する
  }
}
