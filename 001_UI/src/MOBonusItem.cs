/*
 * A bonus map object that, when touched, releases its child map objects one at a time. Awake
 * records each child MO with its starting local transform and finds or creates a shared
 * BonusSubItems parent. OnEnable hides the children and restores those transforms. A collision
 * starts a UniRx interval that activates child N on tick N and moves it under the shared parent.
 * Each child's own collision moves it back under this object and is forwarded through onCollided.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Serialization;

public class MOBonusItem : MO
{
    /// <summary>
    /// 収集アイテム間隔
    /// </summary>
	public float interval;
    /// <summary>
    /// 表示時間
    /// </summary>
	public float disappearingTime;
    /// <summary>
    /// 獲得ポイント倍率
    /// </summary>
	public float pointMultiplier;

	/// <summary>
	/// まとめる用コンポ
	/// </summary>
  class MOWrapper
    {
        public MO mapobject;
        public Vector3 localPosition;
        public Vector3 localScale;
        public Vector3 localEulerRotation;

        public MOWrapper(MO mo)
        {
            this.mapobject = mo;
            this.localPosition = mo.transform.localPosition;
            this.localScale = mo.transform.localScale;
            this.localEulerRotation = mo.transform.localEulerAngles;
        }
    }

  /// <summary>
  /// 子のマップオブジェクト群と初期配置
  /// </summary>
	private readonly List<MOWrapper> subMapObjectWrappers = new List<MOWrapper>();

  /// <summary>
  /// 収集アイテム配置の購読
  /// </summary>
  private IDisposable disposable;

  /// <summary>
  /// オブジェクト群の親
  /// </summary>
  private static Transform subitemParentTransform;

  /// <summary>
  /// 表示状態のアイテムを隠す処理
  /// </summary>
    public void ClearSubItems()
    {
        MO mo = null;
        foreach (var mow in subMapObjectWrappers)
        {

            mo = mow.mapobject;
            //非アクティブになっていた場合、スルー
            if (mo == null)
                continue;

            // Deactivating the child, reparenting it under this object and then restoring the
            // saved local values returns it to its Awake-time layout.
            mo.gameObject.SetActive(false);
            mo.transform.parent = this.transform;
            mo.transform.localPosition = mow.localPosition;
            mo.transform.localScale = mow.localScale;
            mo.transform.localEulerAngles = mow.localEulerRotation;
        }
    }

    /// <summary>
    /// 収集アイテムをシーケンシャルに配置
    /// </summary>
    private void DeployItemsSequencially()
    {
        // Counts pickups for this sequence only; a new collision starts a fresh sequence with the
        // counter back at zero.
        int getCount = 0;
        (disposable).SafeDispose();
        // Interval fires its first tick, numbered 0, after one interval. With interval 0.5 the
        // first child appears at 0.5 s and the second at 1.0 s, and the tick equal to the child
        // count disposes the subscription.
        disposable = Observable.Interval(TimeSpan.FromSeconds(interval)).
            Subscribe(num =>
        {
            // 指定された要素数繰り返したら処理停止
            if(num >= subMapObjectWrappers.Count())
            {
                disposable.Dispose();
                return;
            }

            // The tick number is used directly as an index, so children are released in the order
            // they sit under this object.
            MOWrapper wrapper = subMapObjectWrappers[(int)num];
            wrapper.mapobject.transform.parent = subitemParentTransform;
            // Each pickup is compared with Count - 2, so with 5 children the splash plays on the
            // 3rd, 4th and 5th pickup.
            wrapper.mapobject.gameObject.SetActive(true);

            // 入手したオブジェクトに衝突したら呼ばれるコールバック
            wrapper.mapobject.onCollided = (mo) =>
            {
                // 表示してたゲームオブジェクトを括る用
                mo.transform.parent = this.transform;

                // 衝突を通知する
                onCollided.Call(mo);

                // インクリメントして要素数-2 以上になったら
                if ((++getCount) >= subMapObjectWrappers.Count() - 2)
                {
                    // スプラッシュエフェクト
                    FxHandler.Create(eFx.fx_get_3 , mo.transform.position);
                }
            };

        });
    }

  /// <summary>
  /// 子のマップオブジェクトを保持して、表示用の親を用意する
  /// </summary>
    private void Awake()
    {
        // Every direct child must carry an MO; a child without one passes null to MOWrapper, whose
        // constructor dereferences it.
        for (int i = 0; i < transform.childCount; i++)
            subMapObjectWrappers.Add(new MOWrapper(transform.GetChild(i).GetComponent<MO>()));

        // The parent is static, so the first instance to wake sets it for all bonus items, and an
        // existing BonusSubItems object is reused.
        if (subitemParentTransform == null)
        {
            GameObject obj = GameObject.Find("BonusSubItems");
            if(obj == null)
            {
                obj = new GameObject("BonusSubItems");
            }
            subitemParentTransform = obj.transform;
        }
    }

    /// <summary>
    /// Replaces the base Start instead of extending it, so the base handler is never registered; a
    /// null collider2dEvents array only logs a warning.
    /// </summary>
    protected override void Start()
    {
        if (this.collider2dEvents == null)
        {
            Debug.LogWarning("no collider event attached! @ " + this.name);
            return;
        }

        foreach (var collider2DEvent in this.collider2dEvents)
        {
            collider2DEvent.onCommonEnter = (coll) =>
            {
                lastCollidedObject = coll.gameObject;
                
                // Each collision starts a new release sequence and disposes and replaces the
                // stored subscription; the current one is disposed on destroy.
                DeployItemsSequencially();

                onCollided.Call(this);
            };
        }
    }

    void OnEnable()
    {
        //子アイテムを初期状態に戻す
        ClearSubItems();
    }

    void OnDisable()
    {
    }

    protected override void OnDestroy() 
    {
        base.OnDestroy();

        SafeExtention.SafeClear(subMapObjectWrappers);
        (disposable).SafeDispose();
    }
}
