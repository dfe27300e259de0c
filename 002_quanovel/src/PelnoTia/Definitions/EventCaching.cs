namespace PelnoTia.Definitions
{
    /// <summary>送信したイベントをサーバ側で保持するかなど、イベントとあわせて保持に関するコマンドを指定する</summary>
    public enum EventCaching : byte
    {
        /// <summary>送信したイベントはサーバに保持しない</summary>
        DoNotCache,

        /// <summary>サーバ側に保存。保存済みのイベントとパラメータが同じ場合はデータをマージ</summary>
        [System.Obsolete]
        MergeCache,

        /// <summary>サーバ側に保存。保存済みのイベントと同じイベントコードが保存されているとき、サーバ側の保存データが削除されて、新しいイベントデータで上書きされる。</summary>
        [System.Obsolete]
        ReplaceCache,

        /// <summary>サーバ側に保存されているイベントの削除</summary>
        [System.Obsolete]
        RemoveCache,

        /// <summary>イベントをサーバに保存し、新規入室プレイヤーにもイベントが送信（発生）する</summary>
        AddToRoomCache,

        /// <summary>イベントをサーバに保存し、新規入室プレイヤーにもイベントが送信（発生）する（送信者も含む）</summary>
        AddToRoomCacheGlobal,

        /// <summary>サーバに保存されているイベントを削除</summary>
        RemoveFromRoomCache,

        /// <summary>イベントをサーバに保存し、そして既に退出をした特定のプレイヤーに対してのイベントを削除</summary>
        RemoveFromRoomCacheForActorsLeft,

        /// <summary>サーバにキャッシュイベントを送信（新規入室したプレイヤーにキャッシュイベントを送信後インデックスが上昇）</summary>
        SliceIncreaseIndex = 10,

        /// <summary>サーバにキャッシュイベントを送信（キャッシュイベントのインデックスを指定。送信後指定インデックスに設定される）</summary>
        SliceSetIndex,

        /// <summary>サーバにあるキャッシュイベントを破棄（キャッシュイベントのインデックスをリセット）</summary>
        SlicePurgeIndex,

        /// <summary>指定されたインデックスまでキャッシュイベントを破棄</summary>
        SlicePurgeUpToIndex,
    }
}
