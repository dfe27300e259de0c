namespace PelnoTia.Definitions
{
    /// <summary>
    /// Prefab のタイプ
    /// </summary>
    public enum InstantiateType : byte
    {
        /// <summary>
        /// Resources から Prefab を割り当てる
        /// </summary>
        RESOURCES = 0,

        /// <summary>
        /// AssetBundle から Prefab を割り当てる
        /// </summary>
        ASSETBUNDLE = 1,
    }
}
