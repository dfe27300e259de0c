namespace quanovel.STREAM
{
    /// <summary>
    /// InstantiateTypeで指定する識別子
    /// </summary>
    public enum INSTANTIATE_TYPE
    {
        /// <summary> Resoures Load での Instantiate </summary>
        INSTANTIATE_WITH_RESOURCES = 0,
        /// <summary> AssetBundle からの Instantiate </summary>
        INSTANTIATE_WITH_ASSETBUNDLE = 1,
    };
}
