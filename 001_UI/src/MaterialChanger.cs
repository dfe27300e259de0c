/*
 * Swaps the material of its mesh renderers for the one configured for a given machine colour.
 * ChangeMaterial picks the first list entry whose colour matches. With no match, or a match whose
 * material is null, it returns without touching any renderer.
 */
using UnityEngine;

/// <summary>
/// マテリアルを変えるクラス
/// </summary>
public class MaterialChanger : MonoBehaviour
{
    /// <summary>
    /// 機体の色ごとのマテリアルリスト
    /// </summary>
    public MachineColorMaterial[] machineColorMaterialList = null;

    /// <summary>
    /// 機体の色ごとのマテリアルを保持する構造体
    /// </summary>
    [System.Serializable]
    public struct MachineColorMaterial
    {
        /// <summary>
        /// 機体の色
        /// </summary>
        public eMachineColor machineColor;
        /// <summary>
        /// 色に応じた機体のマテリアル
        /// </summary>
        public Material machineMaterial;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MachineColorMaterial(eMachineColor inMachineColor, Material inMaterial)
        {
            machineColor = inMachineColor;
            machineMaterial = inMaterial;
        }
    }


    /// <summary>
    /// 機体の色を変更する
    /// </summary>
    public void ChangeMaterial(eMachineColor inMachineColor)
    {
        // 色に応じたマテリアルを検索
        Material material = null;
        foreach (var o in machineColorMaterialList)
        {
            if (o.machineColor == inMachineColor)
            {
                material = o.machineMaterial;
                break;
            }
        }

        if (material == null)
            return;

        // Only active renderers are gathered, this object's included. Sprite, particle and other
        // renderer types are skipped by the check below, and every matching renderer gets the same
        // material.
        var renderers = transform.GetComponentsInChildren<Renderer>(false);

        foreach (var r in renderers)
        {
            bool isIsSkinnedOrMeshRenderer = (r is SkinnedMeshRenderer) || (r is MeshRenderer);
            if (isIsSkinnedOrMeshRenderer)
                r.material = material;
        }
    }
}
