namespace PelnoTia.Definitions
{
    /// <summary>部屋への入室時に使われるマッチングモードを指定</summary>
    public enum MatchmakingMode : byte
    {
        /// <summary>RandomMatchingによるランダムマッチングを使っていない通常ロビーで使う。</summary>
        FillRoom,

        /// <summary>最初の利用可能な部屋を入室リクエストに含まれるプレイヤー数より小さくとも、絞りこまずに埋める。入室リクエストに含まれる情報に欠損があっても入室可能のままにする。</summary>
        SerialMatching,

        /// <summary>入室申請に含まれるプレイヤー数で絞り込んで部屋に入る</summary>
        RandomMatching,
    }
}
