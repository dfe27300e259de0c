using System;
using System.Collections;
using UniRx;
using UnityEngine;

/// <summary>
/// The player's car. This device's input drives it: steering while Up or Down is held (straight on otherwise), the
/// manual gearbox on Left and Right or, for the automatic, the brake held on Left, and the dive into the back lane on
/// Center. It shows its engine revs on the tachometer, loses HP to the ground and the terrain, and drops one of this
/// device's items to whoever hits it. Other devices' cars carry the tag NetworkPlayer and follow the network.
/// </summary>
public class PCharacter : EntityCharacter
{
	/// <summary> The dive's phases: 0 it starts, 1 in the back lane, 2 on the way back. </summary>
	public Action<int> onGoBackChain;

	/// <summary> Engine revs: the speed as a share of the top speed of the gear on this terrain, 0..1. </summary>
	public readonly ReactiveProperty<float> tacoMeterNormalizedProperty = new ReactiveProperty<float>();

	bool isSteered;

	public void UpKeyMotionOnUpdate()
	{
		Steer(Actor.MovingMotion.Upward);
	}

	public void DownKeyMotionOnUpate()
	{
		Steer(Actor.MovingMotion.Downward);
	}

	public void LeftKeyClicked()
	{
		ShiftGear(-1);
	}

	public void RightKeyClicked()
	{
		ShiftGear(1);
	}

	/// <summary> The automatic's brake, held while Left is pressed. </summary>
	public void LeftKeyClickedAuto(bool isOn)
	{
		isBrakeProperty.Value = isOn;
	}

	public void CenterKeyClicked()
	{
		actor.GoBack(MySetting.GoBackDuration, () => onGoBackChain.Call(0), () => onGoBackChain.Call(1), () => onGoBackChain.Call(2), null);
	}

	/// <summary> Above the ground, in magma and per stamina of distance, as for the NPCs; the tap dash drains 20 times. </summary>
	public override void HPDecreaseOnUpdate(eTerrain terrainEnum)
	{
		if (actor.isMoreThanEqualGround && !isStayProperty.Value)
		{
			FxHandler.CreateIfNotCreated(eFx.fx_slip_2, modelCenterTransform);
			if (Cycle2DDN.Handler != null)
			{
				currentHp -= MySetting.GroundDamage * Cycle2DDN.Handler.GetDamageRatio();
			}
			DamageFlash();
		}

		if (terrainEnum == eTerrain.magma)
		{
			FxHandler.CreateIfNotCreated(eFx.fx_slip_1, modelCenterTransform);
			if (!globalData.bDebugInvincible)
			{
				currentHp -= MySetting.MagmaDamage;
			}
			DamageFlash();
		}

		if (staminaDistance - prevStaminaDistance > stamina)
		{
			currentHp -= MySetting.StaminaHpDecrease * actor.HPDecreaseMultiplier;
			prevStaminaDistance = staminaDistance;
		}
	}

	/// <summary>
	/// This device's car drops one of the items it holds to the hitter: each an equal share of 80 %, as for the NPCs.
	/// </summary>
	public override void DropItem(EntityCharacter srcEntityCharacter)
	{
		if (NetworkService.isConnect && !normerelView.isMine)
		{
			return;
		}

		int dropitem = -1;
		float rnd = UnityEngine.Random.value;
		if (gameData.itemList.Count > 0)
		{
			float probShot = MySetting.ItemDropRatio / gameData.itemList.Count;
			for (int i = 0; i < gameData.itemList.Count; ++i)
			{
				if (probShot * (i + 1) > rnd)
				{
					dropitem = gameData.itemList[i];
					break;
				}
			}
		}

		if (dropitem != -1)
		{
			gameData.RemoveItem(dropitem);
			if (!NetworkService.isConnect)
			{
				RPCDropItem(srcEntityCharacter.normerelView.viewID, dropitem);
			}
			else
			{
				normerelView.RPC("RPCDropItem", PelnoTia.NormerelTargets.All, srcEntityCharacter.normerelView.viewID, dropitem);
			}
		}
	}

	protected override void Awake()
	{
		base.Awake();
		bUsePositionSpeedAdjust = true;
	}

	protected override IEnumerator Start()
	{
		string carTag = !NetworkService.isConnect || normerelView.isMine ? TagName.Player : "NetworkPlayer";
		foreach (Transform t in GetComponentsInChildren<Transform>(true))
		{
			t.tag = carTag;
		}
		yield return StartCoroutine(base.Start());
	}

	public override bool ManagedUpdate()
	{
		bool isMoving = base.ManagedUpdate();
		if (isStartDone)
		{
			float topSpeed = actor.pureMeterPerSecondXchisouMultiplier;
			tacoMeterNormalizedProperty.Value = topSpeed > 0f ? Mathf.Clamp01(actor.currentSpeed / topSpeed) : 0f;
		}
		return isMoving;
	}

	/// <summary> A frame with neither Up nor Down held drives straight on, while the car may move. </summary>
	public override void ManagedLateUpdate()
	{
		if (!isSteered && isStartDone && !isLock && !isStayProperty.Value)
		{
			actor.Move(Actor.MovingMotion.Straight, true);
		}
		isSteered = false;
	}

	void Steer(Actor.MovingMotion motion)
	{
		if (isLock || isStayProperty.Value)
		{
			return;
		}
		isSteered = true;
		actor.Move(motion, true);
	}

	/// <summary> Manual gearboxes only: gear 1 up to the box's number of gears. </summary>
	void ShiftGear(int step)
	{
		if (gearTypeProperty.Value == eGearType.auto)
		{
			return;
		}
		nowGearProperty.Value = Mathf.Clamp(nowGearProperty.Value + step, 1, (int)gearTypeProperty.Value);
	}
}
