namespace AlneTec
{
    /// <summary>実行権をリクエストした際の挙動の設定</summary>
    public enum OwnershipOption
    {
        /// <summary>固定。誰にも実行権を渡さず、自分が保持し続ける。</summary>
        Fixed,

        /// <summary>強制タケオーバー。アプリケーション側で拒否できない実行権の強制移譲を行う。</summary>
        Takeover,

        /// <summary>リクエスト。実行権のリクエストを出し、保持者が実行権を放棄したときに渡す。</summary>
        Request
    }
}
