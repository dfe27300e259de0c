namespace PelnoTia.Definitions
{
    /// <summary>イベントを送信する宛先を設定する</summary>
    public enum ReceiverGroup : byte
    {
        /// <summary>自分以外全員に送信</summary>
        Others,

        /// <summary>自分も含めて全員に送信</summary>
        All,

        /// <summary>ルームマスターのみに送信。自身がルームマスターの場合はローカルで処理</summary>
        Host,

        /// <summary>指定したプレイヤーに送信</summary>
        Players
    }
}
