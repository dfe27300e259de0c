namespace PelnoTia
{
    /// <summary>
    /// ロビーサーバー選択画面で処理するべきID
    /// </summary>
    public enum ServerConnection : int
    {
        /// <summary>公式テストサーバ</summary>
        TestServer,

        /// <summary>ユーザー固有のサーバ</summary>
        SelfServer
    }
}
