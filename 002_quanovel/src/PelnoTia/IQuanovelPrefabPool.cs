using UnityEngine;

namespace PelnoTia
{
    /// <summary>
    /// Prefab の割り当て、破棄を行うクラスが実装するインターフェース
    /// </summary>
    public interface IQuanovelPrefabPool
    {
        /// <summary>
        /// Prefab の割り当てを行う
        /// </summary>
        /// <param name="prefabId">GameObject 識別子</param>
        /// <param name="position">位置情報</param>
        /// <param name="rotation">回転情報</param>
        GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

        /// <summary>
        /// Prefab の破棄を行う
        /// </summary>
        /// <param name="gameObject">GameObject</param>
        void Destroy(GameObject gameObject);
    }
}
