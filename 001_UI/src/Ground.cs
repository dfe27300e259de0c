/*
 * Groups the background scroll components so they can be switched together, and spawns an optional
 * day-night controller. StartScroll and StopScroll only toggle enabled on every
 * MultiChildSpritesScroll and RandomSpriteScroll in the two serialized arrays; the scrolling
 * itself happens in those components.
 */
using UnityEngine;

/// <summary>
/// 背景スクロールを全て保持して、いちどに止められるように中継するのと、デイナイトコントローラーを生成する用のクラス
/// </summary>
public class Ground : MonoBehaviour
{
    /// <summary>
    /// 複数のブロックで持つスクロールデータ群
    /// </summary>
    [SerializeField]
    MultiChildSpritesScroll[] multiChileSpriteScrolls;

    /// <summary>
    /// PackedSortious システムを参考にした一工夫したスクロールデータ群
    /// </summary>
    [SerializeField]
    RandomSpriteScroll[] randomSpriteScrolls;

    /// <summary>
    /// デイナイトコントローラー
    /// </summary>
    [SerializeField]
    GameObject dayNightControllerPrefab;

   /// <summary>
   /// 背景の移動開始
   /// </summary>
    public void StartScroll()
    {
        // 複数のブロックで持つスクロールデータ群
        foreach (MultiChildSpritesScroll mcss in multiChileSpriteScrolls) { mcss.enabled = true; }

        // PackedSortious システムを参考にした一工夫したスクロールデータ群
        foreach (RandomSpriteScroll rss in randomSpriteScrolls) { rss.enabled = true; }

    }
    
    /// <summary>
    /// 背景の移動停止
    /// </summary>
    public void StopScroll()
    {
        // 複数のブロックで持つスクロールデータ群
        foreach (MultiChildSpritesScroll mcss in multiChileSpriteScrolls) { mcss.enabled = false; }

        // PackedSortious システムを参考にした一工夫したスクロールデータ群
        foreach (RandomSpriteScroll rss in randomSpriteScrolls) { rss.enabled = false; }

    }

    /// <summary>
    /// デイナイトコントローラーを生成
    /// </summary>
    void Awake()
    {
		// The prefab is optional. When it is set, one instance is created per Ground in Awake and
		// parented with worldPositionStays false, so it keeps its prefab-local transform under
		// this object.
		if (dayNightControllerPrefab != null)
        {
            GameObject gameObj = GameObject.Instantiate(dayNightControllerPrefab);
            gameObj.transform.SetParent(this.transform, false);
        }
    }

}
