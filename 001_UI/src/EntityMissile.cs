/*
 * Base for missiles that are reused from a pool. It holds damage and scale settings plus
 * per-flight references and callbacks that are set from outside. OnDisable nulls the references
 * and runs onReset once, then drops it, so nothing carries into the next reuse.
 */
using System;
using UnityEngine;

// ミサイル
public abstract class EntityMissile : MonoBehaviour 
{
	// ヒットしたキャラに与えるダメージ
	[Header("ヒットしたキャラに与えるダメージ")]
	public float attack;

	// 空爆の際の穴とFXのスケール
	[Header("空爆の際の穴とFXのスケール")]
	public float oneShotScale;

	protected virtual void OnEnable()
	{

	}

	protected virtual void OnDisable()
	{
		// 参照初期化
		hitObject = null;
		srcEntityCharacter = null;
		dstEntityCharacter = null;

		// onReset イベント実行、初期化
		onReset.Call();
		onReset = null;
	}

	// 当たったキャラに返す用のイベント
	[HideInInspector]
	public Action onHit;

	// リセットの際に参照を破棄する用のイベント
	[HideInInspector]
	public Action onReset;

	// 目標到達してないのにタイムアウトや人物の死などで破棄される時に誘爆させる用のイベント
    // 誘爆判定を行いたくない場合は、onReset イベントに処理を追加する
	[HideInInspector]
	public Action onTimedOutOrDestinationOrSrcOut;

	// ミサイルが命中したゲームオブジェクト
	[HideInInspector]
	public GameObject hitObject;

	// ミサイル発射者
	[HideInInspector]
	public EntityCharacter srcEntityCharacter;

	// ミサイル攻撃対象
	[HideInInspector]
	public EntityCharacter dstEntityCharacter;
}
