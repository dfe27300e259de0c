/*
 * Drives one racing machine in a networked match, and the concrete subclasses supply the HP drain
 * and item drop. Start loads the machine's data and model, then enables the Actor physics
 * component. ManagedUpdate then runs each frame, and CalculateMeterPerSecondOnUpdate feeds terrain
 * and gear ratios into the Actor. Item effects (giant, thunder, net, missile) run as DOTween
 * sequences guarded by bool flags. Actions that other peers must see go through a local direct
 * call when offline, or a broadcast remote call when connected, to matching RPC* methods. UniRx
 * reactive properties publish HP, speed and status, and the overlay and stay logic subscribe to
 * them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UniRx;

[RequireComponent(typeof(Actor))]
public abstract class EntityCharacter : ManagedUpdateNormerelBehaviour
{
	/// <summary>
	/// Multiplier that turns the speed ratio into the hole draw point's local z. It stays 0 unless
	/// SetModel matches a known prefab name prefix.
	/// </summary>
	float holeDrawPointSpeedScale;
	
	protected const string HoleDrawPointPath = "HoleDrawPoint";
	
	/// <summary>
	/// These static hooks are shared by every instance, so one subscriber hears about all
	/// characters.
	/// </summary>
	public static Action<EntityCharacter> onAdded;
	public static Action<EntityCharacter> onRemoved;
	public static Action<EntityCharacter> onAppear;
	public static Action<EntityCharacter> onDisappear;

	public readonly UniRx.ReactiveProperty<float> currentDashDurrationProperty = new UniRx.ReactiveProperty<float>();
	public readonly UniRx.ReactiveProperty<float> currentSpeedProperty = new UniRx.ReactiveProperty<float>();
	/// <summary>
	/// Holds the integer x position while mapId is 0, and -1 on any other map (see
	/// RPCUpdateStatus).
	/// </summary>
	public readonly UniRx.ReactiveProperty<int> mgmProperty = new UniRx.ReactiveProperty<int>();
	/// <summary>
	/// Becomes true whenever HP drops to 0 or below, through the subscription made in Start.
	/// ManagedUpdate then forces the Stay motion.
	/// </summary>
	public readonly UniRx.ReactiveProperty<bool> isStayProperty = new UniRx.ReactiveProperty<bool>();
	public readonly UniRx.ReactiveProperty<float> maxSpeedProperty = new UniRx.ReactiveProperty<float>();
	public readonly UniRx.ReactiveProperty<float> maxHPProperty = new UniRx.ReactiveProperty<float>();
	public readonly UniRx.CompositeDisposable commonDisposables = new UniRx.CompositeDisposable();
	public readonly UniRx.ReactiveProperty<float> currentHPProperty = new UniRx.ReactiveProperty<float>();
	public readonly UniRx.ReactiveProperty<int> nowGearProperty = new UniRx.ReactiveProperty<int>(0);
	public readonly UniRx.ReactiveProperty<eTerrain> nowTerrainProperty = new UniRx.ReactiveProperty<eTerrain>(eTerrain.none);

	protected bool bUseTerrainSpeedModel = true;
	protected eMachineColor machineColor = eMachineColor.Color01;
	public readonly UniRx.ReactiveProperty<eGearType> gearTypeProperty = new UniRx.ReactiveProperty<eGearType>(eGearType.auto);
	/// <summary>
	/// While true, CalculateMeterPerSecondOnUpdate asks the Actor for a target ratio of 0 with
	/// multiplier 3, in place of the terrain and gear values.
	/// </summary>
	protected UniRx.ReactiveProperty<bool> isBrakeProperty = new UniRx.ReactiveProperty<bool>(false);

	/// <summary>
	/// Mirrors the captured flag from RPCUpdateStatus. Start subscribes to it to place or remove
	/// the net effect.
	/// </summary>
	private UniRx.ReactiveProperty<bool> isCapturedByNet = new UniRx.ReactiveProperty<bool>();
	/// <summary>
	/// Holds the running shrink sequence so CancelThundered can kill it. It is null when no thunder
	/// shrink is active.
	/// </summary>
	private Sequence seqThundered;

	public Action<EntityCharacter> onShoot;
	public Action<Vector3> onUseNet;
	public Action onUnCapturedByNet;
	public Action<Collider2D> onCollided;
	public Action<EntityMissile> onShootForWipeWindow;
	public Action<Net> onUseNetForWipeWindow;
	//　オブジェクトIDと拾ったアイテムの配置番号を紐づける
	public Action<EntityCharacter, int> onDropItem;

	public int machineId;
	public int mapId = 0;
	/// <summary>
	/// When true, the currentHp setter drops every write and ManagedUpdate keeps the machine in
	/// Stay.
	/// </summary>
	public bool isLock = false;


	public Transform modelCenterTransform { get { return actor.collidersTransform; } }
	public Transform holeHitPointTransform { get; private set; }
	public Transform holeDrawPointTransform { get; private set; }
	public Transform missilePointTransform { get { return holeDrawPointTransform; } }
	public Rigidbody2D rigidbody2d { get { return actor.rigidbody2d; } }
	public int stamina { get; private set; }
	public float attack { get; private set; }
	public float defence { get; private set; }
	public float radius { get; private set; }

	public bool isBig { get; private set; }
	public bool isThunder { get; private set; }
	public bool isThundered { get; private set; }
	/// <summary>
	/// Dashing is derived only from the Actor's remaining dash time, so it ends on its own when
	/// that timer runs out.
	/// </summary>
	public bool isDash { get { return actor.dashDuration > 0; } }
	public bool isStartDone { get; private set; }

    protected GearMaxSpeedRatioModel[] gearMaxSpeedModels = null;
    protected GearSpeedPenaltyModel[] gearSpeedPenaltyModels = null;
    protected GearChisouPenltyModel[] gearChisouPenaltyModels = null;
    protected Actor actor;
    protected CharacterModel.TerrainSpeedModel[] terrainSpeedModels;

    public bool bUsePositionSpeedAdjust = false;
	
    public float sunaMaxSpeed { get { return kirakiraFxSpeed; } }
    public bool isBack { get { return actor.isBack; } }
    public bool isGoal { get; private set; }
    public Actor actorComponent { get { return actor; } }
    protected SoundManager soundManager;
    protected eEngineType engineType;


	/// <summary>
	/// Every HP change in this class goes through this setter, so writes are ignored while isLock
	/// is set.
	/// </summary>
	protected float currentHp
	{
		set{
			if( isLock == false ){
				currentHPProperty.Value = value ;
			}
		}
		get{ return currentHPProperty.Value; }
	}
    
    /// <summary>
    /// Returns the cached damage multiplier 100/defence, not the raw defence stat. It doubles while
    /// thundered.
    /// </summary>
    public float currentDefence
    {
        get { return cacheHundredDivDefence; }
    }

	public Action onUseThunder;
	public CameraManager cameraManager{ get; set; }

    protected Renderer[] MachineBodyRenderers;
    protected MaterialPropertyBlock DamageFlashMatPropBlock;
    private bool isDamageFlashPlaying = false;

    public eMachineColor MachineColor
    {
        get { return machineColor; }
    }

    protected int layerno;
	protected float staminaDistance = 0;
	protected float prevStaminaDistance = 0;
	protected float kirakiraFxSpeed = 0;
	protected GameSceneData gameData;
	protected GlobalData globalData;
	protected float capturedDuration = 0;

	public abstract void HPDecreaseOnUpdate(eTerrain terrainEnum);
	public abstract void DropItem(EntityCharacter srcEntityCharacter);

	protected float lastClashTime = 0;
	private Animator animator;
	
	/// <summary>
	/// Damage per attack point, equal to 100/defence. Example: defence 50 gives 2, so attack 10
	/// costs 20 HP.
	/// </summary>
	protected float cacheHundredDivDefence;
	/// <summary>
	/// Reciprocal of max HP, cached so ManagedUpdate can turn HP into a 0..1 ratio with one
	/// multiply. Example: max HP 200 gives 0.005.
	/// </summary>
	protected float cahceOneDivMaxHP;
	protected float cacheMaxSpeedRatio;
	protected float cacheSpeed2AccelerationMultiplier;
	protected float cacheTerrain2AccelerationMultiplier;

	public Action<EntityCharacter> onLockon;
	public Action onLockedon;
	public Action onClearLockedon;

	private EntityCharacter LockonTarget;

	public void SetLockonTarget(EntityCharacter i_TargetCharacter)
	{
		LockonTarget = i_TargetCharacter;
	}
	public void ClearLockonTarget()
	{
		LockonTarget = null;
	}

	/// <summary>
	/// Linear search of the network's other-player list. It returns null when no listed player has
	/// that ID.
	/// </summary>
	PelnoTia.NormerelPlayer GetOwnerPlayer(int i_OwnerID)
	{
		PelnoTia.NormerelPlayer TargetPlayer = null;
		foreach (PelnoTia.NormerelPlayer player in AlneTec.NormerelNetwork.otherPlayersList)
		{
			if (player.ID == i_OwnerID)
			{
				TargetPlayer = player;
				break;
			}
		}
		return TargetPlayer;
	}
	/// <summary>
	/// Only acts when connected, and sends the call to the owner player alone. If no listed player
	/// owns the view, nothing is sent.
	/// </summary>
	public void Lockedon()
	{
		if (NetworkService.isConnect)
		{
			//	自分じゃないオブジェクトだった場合はそのオブジェクトを持ってるプレイヤーからRPCを飛ばすんだよおお
			PelnoTia.NormerelPlayer TargetPlayer = GetOwnerPlayer(this.normerelView.ownerId);
			if (TargetPlayer != null)
			{
				this.normerelView.RPC("RPCLockedon", TargetPlayer);
			}
		}
	}
	public void ClearLockedon()
	{
		if (NetworkService.isConnect)
		{
			//メッセージを送る相手を指定
			PelnoTia.NormerelPlayer TargetPlayer = GetOwnerPlayer(this.normerelView.ownerId);
			if (TargetPlayer != null)
			{
				this.normerelView.RPC("RPCClearLockedon", TargetPlayer);
			}
		}
	}


	public float debugLastDamage;
	public float debugHp;
	public float debugDefence;
	public float debugStamina;
	public float debugAttack;
	public float debugGearNo;

	protected EntityCharacter() { }

	/// <summary>
	/// Repositions and resets the Actor first, then publishes the new map index for this view to
	/// every peer, or applies it directly when offline.
	/// </summary>
	public virtual void MapChanged(Vector3 newposition, int mapIndex)
	{
		Reset(newposition);

		if(!NetworkService.isConnect)
		{
			RPCMapChanged(this.normerelView.viewID, mapIndex);
		}
		else
		{
			this.normerelView.RPC("RPCMapChanged", PelnoTia.NormerelTargets.All, new object[] { this.normerelView.viewID , mapIndex});
		}
	}

	/// <summary>
	/// Refuses while the Actor reports sky or ground state. The target is the lock-on target if one
	/// is set, otherwise the nearest target found by the scene's character list. The fire call
	/// carries the target's view ID so each receiver resolves the same character.
	/// </summary>
	public virtual bool Shoot()
	{
		if (actor.isSky || actor.isOnGround) { return false; }

		//	射撃対象　ロックオン中はロックオン対象　ロックオンしていないときは自動照準
		EntityCharacter target = this.LockonTarget ?? gameData.allCharacters.FindNearestTarget(this, true);
		if (target == null)
		{
			Debug.LogWarning("nowhere to shoot");
			return false;
		}
		soundManager.PlaySE(eSoundEffect.ID012_MissileLaunch	,false);

		animator.SetTrigger("item");
		if(!NetworkService.isConnect)
		{
			RPCFire(target.normerelView.viewID);
		}
		else
		{
			this.normerelView.RPC("RPCFire", PelnoTia.NormerelTargets.All, new object[] { target.normerelView.viewID });
		}

		return true;
	}

	/// <summary>
	/// Runs only locally with no broadcast. It scales to 3 over 1 s, holds 7 s, and returns to 1
	/// over 1 s, so it lasts 9 s. isBig is cleared on either completion or kill, so DOKill in
	/// OnDestroy also resets it.
	/// </summary>
	public virtual bool Giant()
	{
		if (isBig)
		{
			Debug.Log("Giant sequence is alredy playing");
			return false;
		}
		soundManager.PlaySE(eSoundEffect.ID017_Big	,false);
		
		//　拾った側がSE鳴らすのでRPCから外す
		isBig = true;
		DOTween.Sequence()
			.Append(transform.DOScale(3, 1))
			.AppendInterval(7)
			.Append(transform.DOScale(1, 1))
			.OnKill(() => isBig = false)
			.OnComplete(() => isBig = false)
			.Play();
		return true;
	}

	/// <summary>
	/// Broadcasts first and sets isThunder afterwards, so a second call within the 6 s window
	/// returns false. The receivers hit every character except the caster.
	/// </summary>
	public virtual bool Thunder()
	{
		if (isThunder)
		{
			Debug.Log("Thunder sequence is already playing.");
			return false;
		}
        if (!NetworkService.isConnect)
        {
            RPCThunder(this.normerelView.viewID);
        }
        else
        {
            this.normerelView.RPC("RPCThunder", PelnoTia.NormerelTargets.All,new object[] { this.normerelView.viewID });
		}

		//　ローカルで受けた場合は自分自身は除外する。
		//　コールバックを経由しないのは、イベントを呼んでからbThunderフラグが立つほうが自然なので

		isThunder = true;
		DOTween.Sequence()
			.AppendInterval(6)
			.OnKill(() => isThunder = false)
			.OnComplete(() => isThunder = false)
			.Play();
		return true;
	}

	[QuanovelRPC]
	protected void RPCDropItem(int normerelviewId , int itemId )
	{
		EntityCharacter entity = gameData.allCharacters.FindCharacterById(normerelviewId);
        onDropItem.Call(entity, itemId);
	}


	[QuanovelRPC]
	protected void RPCUpdateRanking(int normerelViewId, float time)
	{
		//　同じ人物からの到着の場合は無視処理
		if (isGoal)
			return;
		isGoal = true;
        //　ランキングに追加する
        EntityCharacter iEntity = gameData.allCharacters.FindCharacterById(normerelViewId);
        if (iEntity != null)
        {
            gameData.rankingModels.Add(new RankingModel { name = iEntity.name, goalTime = time, isOwnPlayer = (iEntity.tag == "Player"), machineId = iEntity.machineId ,machineColor = (int)iEntity.MachineColor });
        }

        List<RankingModel> models = gameData.rankingModels.OrderBy(c => { return c.goalTime; }).ToList();
        gameData.rankingModels.SafeClear();
        gameData.rankingModels = models;
	}

	[QuanovelRPC]
	protected void RPCFire(int normerelViewId)
	{
		EntityCharacter entity = gameData.allCharacters.FindCharacterById(normerelViewId);
		onShoot.Call(entity);
	}

	[QuanovelRPC]
	protected void RPCUseNet(Vector3 position)
	{
        onUseNet.Call(position);
	}

	[QuanovelRPC]
	protected void RPCMapChanged(int normerelViewId , int mapId)
	{
		//　この物体自身のRPCだった場合はこちらで保存しておいて参照しやすくしておく
		if( this.normerelView.viewID == normerelViewId)
		{
			this.mapId = mapId;
		}
		
		EntityCharacter entity = gameData.allCharacters.FindCharacterById(normerelViewId);
		entity.mapId = mapId;
	}
	
	[QuanovelRPC]
	protected void RPCUpdateStatus(float hp , int mgm , bool isCapturedByNet)
	{
		currentHp = hp;
		mgmProperty.Value = ( mapId == 0 ) ? mgm : -1;

		this.isCapturedByNet.Value = isCapturedByNet;
	}	

	[QuanovelRPC]
	protected void RPCThunder( int inNormerelViewId )
	{
		onUseThunder.Call();
		
		EntityCharacter myCharacter = gameData.allCharacters.FindCharacterById( inNormerelViewId);

		foreach(EntityCharacter eachCharacter in GameSceneData.Instance.allCharacters )
		{
			if(eachCharacter != myCharacter)
			{
				eachCharacter.Thundered();
			}
		}
	}	

	[QuanovelRPC]
	protected void RPCLockedon()
	{
		onLockedon.Call();
	}
	[QuanovelRPC]
	protected void RPCClearLockedon()
	{
		if(onClearLockedon != null )
		{
			onClearLockedon();
		}
	}

	/// <summary>
	/// A repeat hit while thundered is ignored, so the HP halving and defence doubling never stack.
	/// </summary>
	public virtual void Thundered()
	{
		if (isThundered  )
		{
			Debug.Log("Thundered sequence is already playing.");
			return;
		}
		BeginThundered();
	}

	/// <summary>
	/// HP is halved and the damage multiplier doubled at once. Example: defence 50 moves from 2 to
	/// 4 per attack point. After a random 0–1 s delay the effects play and the body shrinks to 0.5
	/// for 1 s, holds 6 s, then grows back over 1 s. The halved max speed is applied in
	/// CalculateMeterPerSecondOnUpdate while isThundered is set.
	/// </summary>
	void BeginThundered()
	{
		isThundered = true;

		if(!globalData.bDebugInvincible)
		{
			currentHp = currentHp * 0.5f;
		}
		cacheHundredDivDefence = 100.0f / defence * 2;

		DOTween.Sequence()
			.AppendInterval(UnityEngine.Random.Range(0f, 1f))
			.OnComplete(() =>
			{
				soundManager.PlaySEReuse(eSoundEffect.ID018_Thundered,false);		//　ここのスタイルだけ１秒空けないとSE消失するのでOnComplete内で再生する

				float duration = 2.0f ;
				Spine.AnimationState state = SpineHandler.Instance.Create(eSpine.Thunder, modelCenterTransform, duration);
				string[] animationNames = { "0001", "0002", "0003" };
				state.SetAnimation(0, animationNames[UnityEngine.Random.Range(0, animationNames.Length)], false);

				animator.SetTrigger("damage");

				DamageFlash();

				seqThundered = DOTween.Sequence()
					.Append(transform.DOScale(0.5f, 1))
					.AppendInterval(6)
					.Append(transform.DOScale(1, 1))
					.OnKill(() => EndThundered())
					.OnComplete(() => EndThundered())
					.Play();

			}
		)
		.Play();
	}

	/// <summary>
	/// Can be reached from both OnKill and OnComplete, so the guard makes the restore run once.
	/// HPRecover(1) refills HP to the full max, not back to the pre-hit value.
	/// </summary>
	void EndThundered()
	{
		if (!isThundered) return;
		HPRecover(1);
		cacheHundredDivDefence = 100.0f / defence;
        seqThundered = null;
		isThundered = false;
	}

	/// <summary>
	/// Killing the sequence fires its OnKill, which runs EndThundered and nulls seqThundered. A new
	/// 1 s scale-back sequence then takes its place.
	/// </summary>
	public void CancelThundered()
	{
		if (!isThundered || seqThundered == null) return;
		seqThundered.Kill();
		seqThundered = DOTween.Sequence()
			.Append(transform.DOScale(1, 1))
			.OnKill(() => seqThundered = null)
			.OnComplete(() => seqThundered = null)
			.Play();
	}


	/// <summary>
	/// Damage equals attack times the cached 100/defence. debugLastDamage is written even when the
	/// debug invincibility flag skips the HP change.
	/// </summary>
	public virtual void Damaged(float attack , bool i_bDamageFromNPC = false)
	{
		animator.SetTrigger("damage");

		if(!globalData.bDebugInvincible)
		{
			currentHp = currentHp - (cacheHundredDivDefence * attack);
		}
		debugLastDamage = (cacheHundredDivDefence * attack);

        DamageFlash();
	}

    /// <summary>
    /// Tweens alpha from 1 to 0 over 0.5 s and writes it as the additive colour of every body
    /// renderer. The flash fades from white to none, and a flash already playing blocks a new one.
    /// </summary>
    public void DamageFlash()
    {
        if (isDamageFlashPlaying) return;

        isDamageFlashPlaying = true;
        float alpha = 1f;
        Color addColor = new Color(0f, 0f, 0f, 0f);
        DOTween.To(() => alpha, x => alpha = x, 0, 0.5f)
            .SetEase(Ease.InOutCubic)
            .OnUpdate(() =>
            {
                addColor.r = alpha;
                addColor.g = alpha;
                addColor.b = alpha;
                DamageFlashMatPropBlock.SetColor("_AddColor", addColor);
                foreach (Renderer machineBodyRenderer in MachineBodyRenderers)
                {
                    if (machineBodyRenderer != null)
                    {
                        machineBodyRenderer.SetPropertyBlock(DamageFlashMatPropBlock);
                    }
                }
            })
            .OnComplete(() => isDamageFlashPlaying = false)
            .Play();
    }

    /// <summary>
    /// Has a 6 s cooldown. Example: after a clash at time 10, clashes until time 16 do nothing. It
    /// either halves the current speed or hands the bump to the Actor.
    /// </summary>
    public virtual void Clash(bool i_bReduceSpeed)
	{
		if (Time.time > lastClashTime + 6) {

			if( i_bReduceSpeed )
			{
				actor.ChangeSpeedSuddenly( actor.currentSpeed * 0.5f );
			}
			else
			{
				actor.Clash();
			}

			lastClashTime = Time.time;
			FxHandler.CreateIfNotCreated(eFx.fx_hit_2,modelCenterTransform, 1);
		}
	}
	/// <summary>
	/// Sets HP to 0 unless debug invincible. The HP subscription from Start then switches the
	/// machine to stay.
	/// </summary>
	public virtual void Pressed()
	{
		if(  globalData.bDebugInvincible == false )
		{
			currentHp = 0;
		}
		animator.SetTrigger("press");
		FxHandler.Create(eFx.fx_hit_2,modelCenterTransform, 1);
	}

	/// <summary>
	/// Fails if a dash is already running. The animator bool set here is cleared by ManagedUpdate
	/// once isDash turns false.
	/// </summary>
	public virtual bool Dash(float duration)
	{
		if (isDash) return false;
		animator.SetBool("isDash", true);
		actor.Dash(duration);
		FxHandler.Create(eFx.fx_smoke_1, modelCenterTransform, 1);
		return true;
	}

	/// <summary>
	/// Sets HP to a fraction of max rather than adding. Example: 0.5 with max 200 gives 100.
	/// </summary>
	public virtual void HPRecover(float ratio2max)
	{
		currentHp = maxHPProperty.Value * ratio2max;
	}

	public virtual void SetMaxSpeedMultiplier(float multiplier)
	{
		actor.SetMaxSpeedMultiplier(multiplier);
	}

	public virtual bool UseNet()
	{
		if (actor.isSky || actor.isOnGround) { return false; }
		soundManager.PlaySE(eSoundEffect.ID014_NetLaunch, false);
		if(!NetworkService.isConnect)
		{
			RPCUseNet(transform.position);
		}
		else
		{
			this.normerelView.RPC("RPCUseNet", PelnoTia.NormerelTargets.All, new object[] { transform.position } );
		}
		return true;
	}

	/// <summary>
	/// The duration is counted down in ManagedUpdate, which restores the speed multiplier to 1 when
	/// it expires or the machine turns giant.
	/// </summary>
	public virtual void CapturedByNet(float multiplier, float capturedDuration)
	{
		this.capturedDuration = capturedDuration;
		actor.SetCurrentSpeedMultiplier(multiplier);
	}

	/// <summary>
	/// Sends this view's ID with the current game time, so every peer ranks the same finish time.
	/// </summary>
	public virtual void DoGoal()
	{
		if(!NetworkService.isConnect)
		{
			RPCUpdateRanking(this.normerelView.viewID, gameData.gameTimeProperty.Value);
		}
		else
		{
			this.normerelView.RPC("RPCUpdateRanking", PelnoTia.NormerelTargets.All, new object[] { this.normerelView.viewID, gameData.gameTimeProperty.Value });
		}
	}



	/// <summary>
	/// Gear index 0 is used when the gear type's integer value is 0. Otherwise it is the current
	/// gear minus one, so gear 2 reads entry 1. The max-speed ratio is the gear's terrain column
	/// times the terrain model's multiplier. A bad index or table makes the catch fall back to
	/// ratio 1.
	/// </summary>
	public void CalculateMeterPerSecondOnUpdate(eTerrain terrainEnum)
	{
		// Ground state is reported as terrain none for display, while the speed maths below still
		// uses the passed terrain.
		if( actor.isOnGround )
		{
			nowTerrainProperty.Value = eTerrain.none;
		}
		else
		{
			nowTerrainProperty.Value = terrainEnum;
		}

		try
		{
			int gearModelIndex = (int)gearTypeProperty.Value == 0 ? 0 : nowGearProperty.Value - 1;
			cacheMaxSpeedRatio = 1;
			if (terrainEnum == eTerrain.nendo)
			{
				cacheMaxSpeedRatio *= gearMaxSpeedModels[gearModelIndex].nendo;
			}
			else if (terrainEnum == eTerrain.tsuchi)
			{
				cacheMaxSpeedRatio *= gearMaxSpeedModels[gearModelIndex].tsuchi;
			}
			else if (terrainEnum == eTerrain.suna)
			{
				cacheMaxSpeedRatio *= gearMaxSpeedModels[gearModelIndex].suna;
			}
			else if (terrainEnum == eTerrain.magma)
			{
				cacheMaxSpeedRatio *= gearMaxSpeedModels[gearModelIndex].magma;
			}
			else
			{
				cacheMaxSpeedRatio *= gearMaxSpeedModels[gearModelIndex].none;
			}

			if (bUseTerrainSpeedModel)
			{
				cacheMaxSpeedRatio *= terrainSpeedModels[(int)terrainEnum].speedMultiplier;
			}
		}
		catch
		{
			Debug.LogError("Invalid TerrainSpeedModel: " + terrainEnum.ToString());
			cacheMaxSpeedRatio = 1;
		}

		// Picks a penalty column by rounding the ratio up to the next tenth. Example: 0.35 reads
		// penalty40, and anything above 0.9 reads penalty100. The penalty tables use the current
		// gear number directly as the index.
		if (cacheMaxSpeedRatio <= 0.1f)
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty10;
		}
		else if (cacheMaxSpeedRatio <= 0.2f)
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty20;
		}
		else if (cacheMaxSpeedRatio <= 0.3f)
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty30;
		}
		else if (cacheMaxSpeedRatio <= 0.4f)
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty40;
		}
		else if (cacheMaxSpeedRatio <= 0.5f)
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty50;
		}
		else if (cacheMaxSpeedRatio <= 0.6f)
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty60;
		}
		else if (cacheMaxSpeedRatio <= 0.7f)
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty70;
		}
		else if (cacheMaxSpeedRatio <= 0.8f)
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty80;
		}
		else if (cacheMaxSpeedRatio <= 0.9f)
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty90;
		}
		else
		{
			cacheSpeed2AccelerationMultiplier = gearSpeedPenaltyModels[nowGearProperty.Value].penalty100;
		}

		if (terrainEnum == eTerrain.nendo)
		{
			cacheTerrain2AccelerationMultiplier = gearChisouPenaltyModels[nowGearProperty.Value].nendo;
		}
		else if (terrainEnum == eTerrain.tsuchi)
		{
			cacheTerrain2AccelerationMultiplier = gearChisouPenaltyModels[nowGearProperty.Value].tsuchi;
		}
		else if (terrainEnum == eTerrain.suna)
		{
			cacheTerrain2AccelerationMultiplier = gearChisouPenaltyModels[nowGearProperty.Value].suna;
		}
		else if (terrainEnum == eTerrain.magma)
		{
			cacheTerrain2AccelerationMultiplier = gearChisouPenaltyModels[nowGearProperty.Value].magma;
		}
		else
		{
			cacheTerrain2AccelerationMultiplier = gearChisouPenaltyModels[nowGearProperty.Value].none;
		}

		// Applied after the penalty lookup, so thunder halves the target speed but does not move
		// the penalty bucket.
		if (isThundered)
		{
			cacheMaxSpeedRatio *= 0.5f;
		}

		if (isBrakeProperty.Value)
		{
			actor.UpdateAccerelationAndSpeedOnUpdate(0, 3);
		}
		else
		{
			actor.UpdateAccerelationAndSpeedOnUpdate(cacheMaxSpeedRatio, cacheSpeed2AccelerationMultiplier * cacheTerrain2AccelerationMultiplier);
		}
	}

	/// <summary>
	/// 表示/非表示処理
	/// </summary>
	public void AppearOrDisapper(bool isAppear)
	{
		// Toggles the children and not this object, so this component and its updates keep running
		// while hidden.
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(isAppear);
		}
		//　ミニマップただし書きのマップ工程中はBattleManagerからのマップ工程完了の通知が来ないので、
		//ここで表示/非表示をやってることを通知する
		if (isAppear)
		{
			onAppear.Call(this);
		}
		else
		{
			onDisappear.Call(this);
		}
	}


    /// <summary>
    /// Items go into the scene-wide list in gameData, so HasItem and HasItemNum answer from one
    /// list shared by all characters.
    /// </summary>
    public virtual void GetItem(int itemid)
    {
		gameData.AddItem(itemid);
    }


    //	Itemフラグ
    public virtual bool HasItem(int inItemID)
    {
        foreach (int itemid in gameData.itemList)
        {
            if (itemid == inItemID)
                return true;
        }
        return false;
    }
	
	public virtual bool HasNoItem(int inItemID)
	{
		return !HasItem(inItemID);
	}

    //　プレイヤーが拾ったアイテムの個数
    public virtual int HasItemNum()
    {
        return gameData.itemList.Count;
    }

    /// <summary>
    /// Clears both stamina distances together so their difference starts from zero after a map
    /// change.
    /// </summary>
    protected void Reset(Vector3 newposition)
    {
        this.actor.Reset();
        this.staminaDistance = prevStaminaDistance = 0;
        transform.position = newposition;
    }

    /// <summary>
    /// Fills the stats and refills HP to max, then derives the cached reciprocals. It must run
    /// before any damage or the HP ratio is computed, because both caches start at 0.
    /// </summary>
    protected void SetModel(CharacterModel model)
    {
		maxHPProperty.Value = model.maxHP;
		defence = model.defence ;
		stamina = (int)model.stamina;
		attack = model.attack;

        currentHPProperty.Value =  model.maxHP;
		
        maxSpeedProperty.Value = model.actorModel.pureMeterPerSecond;
		cacheHundredDivDefence = 100.0f / defence;
		cahceOneDivMaxHP = 1.0f / maxHPProperty.Value;
		radius = actor.radius;
		
		debugLastDamage = 0;
		debugDefence = model.defence;
		debugStamina = model.stamina;
		debugAttack = model.attack;
        //モデル毎のスピード調整
        if (model.fbxPrefabName.StartsWith("MOG"))
        {
            holeDrawPointSpeedScale = 1.75f;
        }
        else if (model.fbxPrefabName.StartsWith("TDS"))
        {
            holeDrawPointSpeedScale = 2.5f;
        }

        terrainSpeedModels = model.terrainSpeedModels;
        engineType = model.engineTypeEnum;
	}

	protected void SetGear(eGearType gearType)
	{
		// Manual gearboxes start in gear 1 and an integer value of 0 starts in gear 0, which
		// matches the index shift used by the gear lookups.
		nowGearProperty.Value = (int)gearType == 0 ? 0 : 1;
		gearTypeProperty.Value = gearType;
		
		if (gearType == eGearType.gear_3)
		{
			gearMaxSpeedModels = gameData.gear3models;
		}
		else if (gearType == eGearType.gear_5)
		{
			gearMaxSpeedModels = gameData.gear5models;
		}
		else
		{
			gearMaxSpeedModels = gameData.automodels;
		}

		gearSpeedPenaltyModels = gameData.gearSpeedPenaltyModels;
		gearChisouPenaltyModels = gameData.gearChisouPenaltyModels;
	}

	/// <summary>
	/// Given to the Actor as funcJump. It returns the current gear's ratio for terrain none.
	/// </summary>
	float FuncMeterPerSecondRatio()
	{
		int gearModelIndex = (int)gearTypeProperty.Value == 0 ? 0 : nowGearProperty.Value - 1;
		return gearMaxSpeedModels[gearModelIndex].none;
	}

	float FuncDashSpeed()
	{
		return kirakiraFxSpeed * MySetting.DashSpeedMultiplier;
	}

	/// <summary>
	/// Ratio for the current terrain and gear times the base speed, and terrains other than nendo,
	/// tsuchi and suna use 1. Example: suna ratio 0.6 and base speed 20 give 12.
	/// </summary>
	float FuncDashEndSpeed()
	{
		int gearModelIndex = (int)gearTypeProperty.Value == 0 ? 0 : nowGearProperty.Value - 1;
		float endSpeed = 0;
		if (nowTerrainProperty.Value == eTerrain.nendo)
		{
			endSpeed = gearMaxSpeedModels[gearModelIndex].nendo;
		}
		else if (nowTerrainProperty.Value == eTerrain.tsuchi)
		{
			endSpeed = gearMaxSpeedModels[gearModelIndex].tsuchi;
		}
        else if (nowTerrainProperty.Value == eTerrain.suna)
		{
			endSpeed = gearMaxSpeedModels[gearModelIndex].suna;
		}
		else
		{
			endSpeed = 1;
		}
		return endSpeed * actor.pureMeterPerSecondProperty.Value;
	}

    /// <summary>
    /// Ignored until the scene is ready. The player's own machine makes a 0.125 s dash with HP
    /// drain multiplier 20, while a touch on any other machine raises onLockon.
    /// </summary>
    public void OnTouch()
    {
        if (!gameData.isReadyToStart) return;

        if (gameObject.tag == "Player")
        {
            if (!isDash && !isStayProperty.Value)
            {
                actor.HPDecreaseMultiplier = 20;
                Dash(0.125f);
            }
            return;
        }
		else
		{
			if (this.onLockon != null)
			{
				this.onLockon(this);
			}
		}
    }

	/// <summary>
	/// The Actor stays disabled until Start has loaded the model, so physics never runs with empty
	/// parameters. The hole hit point is taken as the first child of the draw point.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		actor = GetComponent<Actor>();
        actor.onCollided = (coll) => onCollided.Call(coll);
		actor.funcJump = FuncMeterPerSecondRatio;
		actor.funcDashSpeed = FuncDashSpeed;
		actor.funcDashEndSpeed = FuncDashEndSpeed;

		actor.enabled = false;


		animator = transform.GetComponent<Animator>();

		actor.onTouch.AddListener(OnTouch);

		holeDrawPointTransform = transform.Find(HoleDrawPointPath);
		holeHitPointTransform = holeDrawPointTransform.GetChild(0);


		//	開始時の値観察用
		this.currentHPProperty.Subscribe(hp => debugHp = hp).AddTo(commonDisposables);

		gameData = GameSceneData.Instance;
	}

	/// <summary>
	/// Instantiation data supplies the machine ID, name and colour in that order when present.
	/// Without it, the colour comes from global settings and the ID keeps its serialized value.
	/// </summary>
	protected virtual IEnumerator Start()
	{
		globalData = GlobalData.Instance;
		soundManager = SoundManager.Instance;

		if( this.normerelView.instantiationData != null )
		{
			if( this.normerelView.instantiationData.Length > 0 )
			{
				machineId = (int)(this.normerelView.instantiationData[0]);
			}
			if (this.normerelView.instantiationData.Length > 1 )
			{
				this.name = (string)(this.normerelView.instantiationData[1]);
			}
			if (this.normerelView.instantiationData.Length > 2)
			{
				machineColor = (eMachineColor)(this.normerelView.instantiationData[2]);
			}
		}
		else
		{
			machineColor = (eMachineColor)globalData.iMachineColor;
		}
        

        CharacterModel model = null;
		GameObject fbxObj = null;

		// A non-empty debug JSON string for this machine replaces the file load. The file name
		// pads the ID to four digits, so ID 7 reads Json/CharacterData0007.json.
		if( globalData.DebugJsonURLMachineParams.ContainsKey(machineId) 
			&& string.IsNullOrEmpty(globalData.DebugJsonURLMachineParams[machineId]) == false )
		{
			model = JsonUtility.FromJson<CharacterModel>(globalData.DebugJsonURLMachineParams[machineId]);
		}
		else
		{
			yield return StartCoroutine(JsonUtilityWrapper.LoadFromJsonAsync<CharacterModel>(string.Format("Json/CharacterData{0:0000}.json", machineId), ( CharacterModel inmodel) => model = inmodel));
		}

        SetModel(model);
        SetGear(model.gearTypeEnum);
		
		yield return StartCoroutine(ResourcesWrapper.LoadAsync<GameObject>("Prefabs/Machines/FBXPrefab/" + model.fbxPrefabName, o => fbxObj = o));
		fbxObj = GameObject.Instantiate(fbxObj);
		Transform child = null;
		// Iterates from the last child down because moving a child to another parent shrinks the
		// source list. Counting up would skip entries.
		for (int childIndex = fbxObj.transform.childCount; --childIndex >= 0;)
		{
			child = fbxObj.transform.GetChild(childIndex);
			child.SetParent(transform, false);
			//　zの座標が0だと、fbxと重なるので一律調整する
			//　コライダーと当たり判定が変な関係にならないようにc#側で調整してる
			child.SetLocalZPos(modelCenterTransform.localPosition.z);
		}

		if (!NetworkService.isConnect ) 
		{
			// Offline views take IDs from a counter in the scene data, so each local character's
			// FindCharacterById lookup gets a distinct ID.
			this.normerelView.viewID = gameData.offlineNormerelViewID++;
		}

		prevStaminaDistance = staminaDistance;
		mgmProperty.Value = (int)transform.position.x;

		//	基本的に状態遷移はUpdateを通じて行うけど遅延してない事例が多かったので
		//	HPでの状態遷移はSubscribeを利用 Valueだと車両操作時と同時になり、操作プレイヤーに依存する可能性があるので
		currentHPProperty.DistinctUntilChanged().Subscribe(hp => isStayProperty.Value = (hp <= 0)).AddTo(commonDisposables);

		Net net = null;
		isCapturedByNet.DistinctUntilChanged().Subscribe(isCaptured => { 
			if (isCaptured) {	net = NetHandler.PlaceNetAsFx(modelCenterTransform);}  
			else { NetHandler.UnPlaceNetAsFx(net);}
		}).AddTo(commonDisposables);

		// Only the animator controller is kept from the loaded object. It is detached before the
		// object is destroyed.
		animator.runtimeAnimatorController = fbxObj.GetComponent<Animator>().runtimeAnimatorController;
		fbxObj.GetComponent<Animator>().runtimeAnimatorController = null;
		Destroy(fbxObj);

		actor.SetModel(model.actorModel);
		actor.SetRootBoneTransform(transform.Find("root"));
		actor.modelEventPhysics.gameObject.layer = 16;
		actor.enabled = true;
		onAdded.Call(this);
		
		isStartDone = true;
		
		//　move from eachChara script start
		kirakiraFxSpeed = actor.pureMeterPerSecondProperty.Value;

		if (gearMaxSpeedModels != null &&	gearMaxSpeedModels.Count() > 0)
		{
			kirakiraFxSpeed *= gearMaxSpeedModels[gearMaxSpeedModels.Count() - 1].suna;
		}

        DamageFlashMatPropBlock = new MaterialPropertyBlock();
        // The flash targets renderers under the first MaterialChanger child, found after the model
        // children were attached.
        MachineBodyRenderers = GetComponentInChildren<MaterialChanger>().gameObject.GetComponentsInChildren<Renderer>();
	}

	/// <summary>
	/// Kills transform tweens with completion, disposes the subscriptions and detaches the Actor
	/// delegates, so no callback reaches this destroyed object.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
		this.StopAllCoroutines();
		this.CancelInvoke();
		transform.DOKill(true);
		isBig = false;
		commonDisposables.Dispose();
		onRemoved.Call(this);

		if (actor != null)
		{
			actor.onCollided = null;
			actor.funcJump = null;
			actor.funcDashSpeed = null;
			actor.funcDashEndSpeed = null;
			actor.onTouch.RemoveListener(OnTouch);
		}
	}

	/// <summary>
	/// Returns false until Start finishes and while the machine is in stay or locked, and returns
	/// true on a normal frame.
	/// </summary>
	public override bool ManagedUpdate()
	{
        if (!isStartDone) return false;

		//	表示値ここに
		currentSpeedProperty.Value = actor.currentSpeed;

		staminaDistance += actor.currentSpeed * Time.deltaTime;
		currentDashDurrationProperty.Value = actor.dashDuration;

		// The net hold ends when its timer runs out, or at once if the machine is giant.
		if (capturedDuration > 0)
		{
			capturedDuration -= Time.deltaTime;
			if (capturedDuration <= 0 || isBig )
			{
				capturedDuration = 0;
				actor.SetCurrentSpeedMultiplier(1);
				onUnCapturedByNet.Call();
			}
		}

		animator.SetFloat("energy01", Mathf.Clamp01(currentHp * cahceOneDivMaxHP));
		if (!isDash && animator.GetBool("isDash"))
		{
			animator.SetBool("isDash", false);
		}

		if (isStayProperty.Value || isLock == true)
		{
			actor.Move(Actor.MovingMotion.Stay, false);
			return false;
		}
		
		//　ホールスピードの調整
		float scale = isDash ? 1 : actor.currentSpeed / maxSpeedProperty.Value;
		var holeDrawPointPos = holeDrawPointTransform.localPosition;
		holeDrawPointPos.z = scale * holeDrawPointSpeedScale;
		holeDrawPointTransform.localPosition = holeDrawPointPos;

		if (!NetworkService.isConnect ) 
		{
			// HP is clamped to 0..max before it is sent, so receivers never get a negative or
			// overfull value.
			RPCUpdateStatus( Mathf.Clamp(currentHp, 0, maxHPProperty.Value), (int)actor.transform.position.x, capturedDuration > 0);
		}
		else
		{
			this.normerelView.RPC("RPCUpdateStatus", PelnoTia.NormerelTargets.All ,new object[] { Mathf.Clamp(currentHp, 0, maxHPProperty.Value) , (int)actor.transform.position.x, capturedDuration > 0 });
		}
		
		debugGearNo = nowGearProperty.Value;

		return true;
	}

	/// <summary>
	/// Debug summary of gear, ratio, both acceleration multipliers, Actor speeds and acceleration,
	/// plus the current terrain.
	/// </summary>
	public override string ToString()
	{
		return string.Format("g:{0}, r:{1:f2}, sap:{2:f2}, tap:{3:f2}, s:{4:f2}/{5:f2}/{6:f2}, a:{7:f2}/{8:f2}\nt:{9}", nowGearProperty.Value, cacheMaxSpeedRatio, cacheSpeed2AccelerationMultiplier, cacheTerrain2AccelerationMultiplier, actor.currentSpeed, actor.pureMeterPerSecondXchisouMultiplier, actor.pureMeterPerSecondProperty.Value * actor.maxSpeedMultiplier, actor.accelerationAfterPenalty, actor.acceleration, nowTerrainProperty.Value.ToString());
	}
}
