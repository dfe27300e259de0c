namespace AlneTec
{
    /// <summary>
    /// Transformのシリアライズ対象。
    /// </summary>
    public enum OnSerializeTransform
    {
        /// <summary>位置を送信。</summary>
        OnlyPosition,
        /// <summary>回転を送信。</summary>
        OnlyRotation,
        /// <summary>拡縮を送信。</summary>
        OnlyScale,
        /// <summary>位置、回転を送信。</summary>
        PositionAndRotation,
        /// <summary>位置、回転、拡縮を送信。</summary>
        All,
    }
}
