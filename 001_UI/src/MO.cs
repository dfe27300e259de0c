using System;
using UniRx;
using UnityEngine;

/// <summary>
/// MO( MapObject ) タグに持たせたる用のクラス
/// </summary>
public class MO : MonoBehaviour
{
	/// <summary>
	/// MapObject 名前から引っ張ってきている
	/// </summary>
	public eMapObject mapObjectEnum;

	/// <summary>
	/// ミサイルが当たった時に判定するコライダー
	/// </summary>
	public Collider2DEvent[] collider2dEvents;

	/// <summary>
	/// 接触ダメージ
	/// </summary>
	public float attack;
	
	/// <summary>
	/// 衝突した際に呼ばれる用のコールバック
	/// </summary>
	public Action<MO> onCollided;
	/// <summary>
	/// 破棄される際のコールバックにこれを渡すと処理が止められる
	/// </summary>
	[HideInInspector]
	public bool isReleasing;

	/// <summary>
	/// Any exception while wiring is logged with the object name, so one bad entry does not stop
	/// the rest of Start.
	/// </summary>
	protected virtual void Start()
	{
		try
		{
			// 収集アイテム系から登録して使っている
			foreach (var collider2DEvent in collider2dEvents)
			{
				// Replaces any earlier handler; the last object to assign onCommonEnter on this
				// collider is the one that gets called.
				collider2DEvent.onCommonEnter = (coll) =>
				{
					lastCollidedObject = coll.gameObject;
					onCollided.Call(this);
				};
			}
		}
		catch (Exception exception)
		{
			Debug.LogError(exception.Message + " @ " + name);
		}
	}


  protected virtual void OnDestroy()
    {
        onCollided = null;
        // Without colliders there are no handlers to release.
        if (null == collider2dEvents) { return; }

        foreach (var collider2DEvent in this.collider2dEvents)
        {
            collider2DEvent.onCommonEnter = null;
        }
    }

    /// <summary>
    /// 所属しているチャンクのオブジェクト
    /// </summary>
    [HideInInspector]
	public GameObject belongingChunkObject;

	/// <summary>
	/// 自身が衝突したゲームオブジェクト
	/// </summary>
	[HideInInspector]
	public GameObject lastCollidedObject;

	/// <summary>
	/// 所属しているチャンク内の自身の位置
	/// </summary>
	[HideInInspector]
	public int belongingIndex = -1;
}
