/*
 * Runs one race scene in which characters dig through terrain. Awake caches the GameSceneData and
 * GlobalData singletons. Start hooks the static EntityCharacter events and creates the player,
 * either networked or local. It then wires the missile, net, hole, terrain-chunk and map-object
 * callbacks, waits through the loading, tutorial and countdown phases, and unlocks play. Each
 * frame Update turns the terrain under the player into speed, digging effects, sound and HP loss,
 * and detects the goal. LateUpdate rebuilds gameData's ordered lists, which the treasure rule, the
 * speed adjustment and Reset then read. mapModels is assigned only in DebugSetUpField, so that
 * call must happen before Start indexes it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DG.Tweening;
using UniRx;
using PelnoTia;
using AlneTec;

public partial class GameSceneMain : UnityEngine.MonoBehaviour {
	//  ----  構造体、列挙型  -----
	/// <summary>
	/// チュートリアルの進行状況を表す列挙型
	/// </summary>
	protected enum eTutorial {
		/// <summary>
		/// OnEndTutorial advances the progress by adding one to the integer value, so the
		/// declaration order here is the order of the steps. Start keeps waiting while the value is
		/// still Initial.
		/// </summary>
		Initial,        //!< 初期状態
		MoveUp,         //!< 上に移動
		MoveUp_OK,      //!< 上に移動後確認
		MoveDown,       //!< 下に移動
		MoveDown_OK,    //!< 下に移動後確認
		LastMessage,    //!< 最終メッセージ
	}

	//  ----  SerializeField  -----
	/// <summary>
	/// 地形マネージャ
	/// </summary>
	[SerializeField]
	protected TerrainManagerSwitcher terrainManagerSwitcher;

	/// <summary>
	/// 穴描画マネージャ
	/// </summary>
	[SerializeField]
	private DrawHoleManager drawHoleManager;

	/// <summary>
	/// 地上物マネージャ
	/// </summary>
	[SerializeField]
	protected MapObjectManagerSwitcher mapObjectManagerSwitcher;

	/// <summary>
	/// カメラマネージャ
	/// </summary>
	[SerializeField]
	protected CameraManager cameraManager;

	/// <summary>
	/// 足場穴Managerの実体
	/// </summary>
	[SerializeField]
	private PhysicsHoleManager physicsHoleManager;
	
	/// <summary>
	/// NPCを作る人の実体
	/// </summary>
	[SerializeField]
	private NPCSpawnerManager npcSpawnerManager;
	
	/// <summary>
	/// 地面のマネージャ
	/// </summary>
	[SerializeField]
	protected GroundManager groundManager;

	// 稲妻発射時に画面を白くしたい
	[SerializeField]
	private Material lightMaterial;
	/// <summary>
	/// onUseThunder sets this sprite's alpha to 1, then tweens it to 0 over one second, shaped by
	/// thunderWhiteoutEasing.
	/// </summary>
	[SerializeField]
	private UI2DSprite thunderWhiteout;
	[SerializeField]
	private AnimationCurve thunderWhiteoutEasing;

	/// <summary>
	/// ゲームフロー
	/// </summary>
	[SerializeField]
	protected GameObject GameFlow;

	/// <summary>
	/// 景品抽選フロー
	/// </summary>
	[SerializeField]
	private GameObject PrizeWinning;

	/// <summary>
	/// 景品選択ポップアップ
	/// </summary>
	[SerializeField]
	private GameObject PopSelectWindow;

	/// <summary>
	/// メッセージ表示ポップアップ
	/// </summary>
	[SerializeField]
	private GameObject PopMsgWindow;

	//  ----ゲームフローUI制御  -----
	protected UI.UIGameFlowController uiGameFlow;

	// ユーザー入力(ロックオンと弾の発射)を受け付けるUIなので、カウントダウン～チュートリアル中も常に存在する
	protected UI.UIUserInputController uiUserInputController;
	
	// チュートリアル
    protected bool bTutorial = false;
    /// <summary>
    /// Start's tutorial wait loop does not finish until OnEndTutorial moves this value past
    /// Initial.
    /// </summary>
    protected eTutorial eTutorialProgress = eTutorial.Initial;
	
	/// <summary>
	/// The target is set in the onLockon handler and cleared when the player's own missile hits or
	/// times out.
	/// </summary>
	[SerializeField]
	private UI.UILockonManager uiLockonManager;
	
	// ロード画面
	[SerializeField]
	private UI.UINowLoadingController uiNowLoadingController;

	//  ----  private  -----
	private GameSceneData gameData;	//!< GameData.Instanceのショートカット

	//! 主役プレイヤー
	protected PCharacter player;


	/// <summary>
	/// mapModelsIndex selects the entry. The obstacle_one handler steps the index by +1 or -1 and
	/// then calls Reset with it.
	/// </summary>
	protected MapModel[] mapModels;

	/// <summary>
	/// Start pushes this before it registers EntityCharacter.onAdded, because OnCharacterIsAdded
	/// adds a marker for every character.
	/// </summary>
	private UI.UIMarkerManager uiMarkerManager;	//!< マーカーマネージャが管理するUI
	/// <summary>
	/// This is assigned only in StartWhenPlayerIsInstantiated, after the countdown. The treasure
	/// callback uses it.
	/// </summary>
	private UI.UITreasureSlotManager uiTreasureSlotManager;	//!< スロットマネージャが管理するUI

	/// <summary>
	/// プレイヤーの初期位置
	/// </summary>
	private Transform startPositionTransform;
	/// <summary>
	/// Reset aims at this point when fewer than three characters are ordered. The obstacle_one
	/// handler sets it just before it calls Reset.
	/// </summary>
	private Vector3 enterDocanPosition;	//!< 赤土管に入った位置
	/// <summary>
	/// OnUpdate and Update compare x positions against this value. DebugSetUpField sets it.
	/// </summary>
	private float goalPositionX;	//!< ゴールライン

	//! マップパターン番号
	protected int mapModelsIndex = 0;

	//! ランダム地上物生成パラメータのキャッシュ
	private RandomMapObjectManager.Parameter cacheRandomMapObjectManagerParameter;
	/// <summary>
	/// These scratch fields are overwritten by the per-frame code and the callbacks. They hold no
	/// value between uses.
	/// </summary>
	private Vector3 cachePosition;
	private eTerrain cacheTerrain;
	private eFx cacheDiggingFx;
	private EntityCharacter cacheCharacter;	//!< キャラキャッシュ
	private int cacheIndex;	//!< インデックスキャッシュ

	//! ゴール報酬の設定
	private int[] goalPrizeCoinSetting_Solo;
	/// <summary>
	/// DebugSetUpField fills these arrays. Awake copies the references into gameData.
	/// </summary>
	private int[] goalPrizeCoinSetting_Multi;
	private int[] goalFirstPrizeCoinSetting;

	/// <summary>
	/// SoundManager.Instanceのキャッシュ
	/// </summary>
	private SoundManager soundManager;

	/// <summary>
	/// 最後に掘削音を再生した位置
	/// </summary>
	private Vector3 prevDigSoundPlayedPos = Vector3.zero;

	/// <summary>
	/// GlobalData.Instanceのキャッシュ
	/// </summary>
	private GlobalData globalData;

	/// <summary>
	/// ライトの色
	/// </summary>
	private ReactiveProperty<Color> lightColorProperty;
	
	//  ----  ゲーム中プロパティ  -----
	private ReactiveProperty<float> gameTimeProperty = new ReactiveProperty<float>();
	
	//! 衝突デバッグログ
	private List<SDamageLog> debugDamageLog = new List<SDamageLog>();
	/// <summary>
	/// Each entry counts its showingTime up from zero and holds a single text line.
	/// </summary>
	private class SDamageLog
	{
		public float showingTime;	//!< 表示されている秒数
		public string log;	//!< ログの内容
		public SDamageLog( string inLog )
		{
			showingTime = 0.0f;
			log = inLog;
		}
	}
	
	//  ----  コールバック  -----
	private void OnOnCharacterIsAdded( EntityCharacter character )
	{
		// Every added character goes into allCharacters. PCharacter instances also go into
		// allPlayers. Nothing checks for duplicates.
		gameData.allCharacters.Add( character );

		if( character is PCharacter )
		{
			gameData.allPlayers.Add( character );
		}
	} 

	private void OnOnCharacterIsRemoved( EntityCharacter character )
	{
		gameData.allCharacters.Remove( character );

		// Removing from allPlayers only when the character is present keeps NPCs out of that step.
		if( gameData.allPlayers.Contains( character ) == true )
		{
			gameData.allPlayers.Remove( character );
		}
	} 
	
	private void OnReset()
	{
		// Each character and its marker is shown only when its mapId matches the player's. Reset
		// calls this after the player has changed maps.
		gameData.allCharacters.ForEach( c => { c.AppearOrDisapper( c.mapId == player.mapId ); uiMarkerManager.AppearOrDisappear( c.modelCenterTransform,c.mapId == player.mapId ); } );
	}

	private void OnUpdate()
	{
		int allCharCount = gameData.allCharacters.Count;
		// The loop walks allCharacters from the end, so the walk is not affected by the list's
		// order.
		while( --allCharCount >= 0 )
		{
			cacheCharacter = gameData.allCharacters[allCharCount];		
			
			if( cacheCharacter != null && cacheCharacter.isGoal == true )
			{
				// A character that has reached the goal is locked once its mgmProperty passes
				// goalPositionX + 75. For example, with the goal at 1000, it locks beyond 1075.
				cacheCharacter.isLock = cacheCharacter.mgmProperty.Value > goalPositionX + 75;
			}			
		}
	}

	private void OnLateUpdate()
	{
		// Until the player exists and the countdown has set isReadyToStart, the ordered lists are
		// left as they are.
		if( 
			player == null
		 ||	gameData.isReadyToStart == false 
		)
		{
			return;
		}

		List<EntityCharacter> orderedCharacters = gameData.orderedCharacters;
		// The list is rebuilt every frame by insertion sort, ascending on mgmProperty, so the last
		// entry has the highest value. For example, allCharacters [A=30, B=10, C=20] is visited C,
		// B, A. This gives [C], then [B,C], then [B,C,A].
		orderedCharacters.Clear();


		int allCharCount = gameData.allCharacters.Count;
		while( --allCharCount >= 0 )
		{
			cacheCharacter = gameData.allCharacters[allCharCount];

			if( cacheCharacter == null )
			{
				continue;
			}
			
			int count = orderedCharacters.Count;
			for( int i = 0; i < count; ++i )
			{
				if( orderedCharacters[i] == null )
				{
					continue;
				}
				
				if( cacheCharacter.mgmProperty.Value < orderedCharacters[i].mgmProperty.Value )
				{
					// The character goes before the first entry with a larger value. An equal
					// value does not count as larger, so ties stay after earlier entries.
					orderedCharacters.Insert( i, cacheCharacter );
					break;
				}				
			}

			// If no larger entry was found, the character is appended, because it is the largest
			// so far.
			if( orderedCharacters.Contains(cacheCharacter) == false)
				orderedCharacters.Add( cacheCharacter );

		}

		// Players are sorted the same way. Unlike the loop above, this loop does not skip null
		// entries.
		List<EntityCharacter> orderedPlayers = gameData.orderedPlayers;
		orderedPlayers.Clear();
		int allPlayerCount = gameData.allPlayers.Count;
		while( --allPlayerCount >= 0 )
		{
			cacheCharacter = gameData.allPlayers[allPlayerCount];

			int count = orderedPlayers.Count;
			for( int i = 0 ; i < count; ++i )
			{
				if( cacheCharacter.mgmProperty.Value < orderedPlayers[i].mgmProperty.Value )
				{
					orderedPlayers.Insert( i , cacheCharacter );
					break;
				}				
			}

			if( orderedPlayers.Contains(cacheCharacter) == false)
				orderedPlayers.Add( cacheCharacter );


		}

		// 先頭との距離に応じて、プレイヤーキャラクターの速さを動的に変化させる。
		if (player.bUsePositionSpeedAdjust == true) {
			// The last ordered entry is the leader. If the player leads, its multiplier resets to
			// 1. Otherwise a gap above startDistance applies upRatio, and a gap below endDistance
			// restores 1. A gap between the two keeps whatever multiplier was set before. For
			// example, with start 100 and end 20, gaps of 150, then 50, then 10 give upRatio,
			// upRatio, then 1.
			cacheCharacter = orderedCharacters[orderedCharacters.Count - 1];
			if (cacheCharacter == player) {
				player.SetMaxSpeedMultiplier(1.0f);
			} else {
				if (cacheCharacter.mgmProperty.Value - player.mgmProperty.Value > gameData.playerDistanceModel.startDistance) {
					player.SetMaxSpeedMultiplier(gameData.playerDistanceModel.upRatio);
				} else if (cacheCharacter.mgmProperty.Value - player.mgmProperty.Value < gameData.playerDistanceModel.endDistance) {
					player.SetMaxSpeedMultiplier(1.0f);
				}
			}
		}

	} 

	//  ----  メソッド  -----
	/// <summary>
	/// マップデータとゴール報酬を登録します。
	/// </summary>
	public void DebugSetUpField( int[] npcNos, bool isDisableSpawn, MapModel[] mapModels , int[] i_GoalPrizeCoin_Solo , int[] i_GoalPrizeCoin_Multi , int[] i_GoalFirstPrizeCoin)
	{
		// Inside a network room the course index comes from the room parameter "rc", if it is set.
		// Offline it comes from the course the player selected.
		if (NormerelNetwork.isConnect && NormerelNetwork.inRoom) {
			if (NormerelNetwork.room.customParameters ["rc"] != null) {
				mapModelsIndex = (int)NormerelNetwork.room.customParameters ["rc"];
			}
		} else {
			mapModelsIndex = GlobalData.Instance.CurrentSelectCourse;
		}

		this.mapModels = mapModels;

		// This local goal x is passed to the NPC spawner, stored in the field, and used to move
		// the object tagged GoalPosition.
		float goalPositionX = mapModels[mapModelsIndex].goalPositionX;
		GlobalData.Instance.bNoJump = mapModels[mapModelsIndex].noJump;

		npcSpawnerManager.DebugSetUpField( npcNos, isDisableSpawn , goalPositionX );
		this.goalPositionX = goalPositionX;
		GameObject.FindWithTag("GoalPosition").transform.SetXPos(goalPositionX);

		// ゴール報酬
		this.goalPrizeCoinSetting_Solo = i_GoalPrizeCoin_Solo;
		this.goalPrizeCoinSetting_Multi = i_GoalPrizeCoin_Multi;
		this.goalFirstPrizeCoinSetting = i_GoalFirstPrizeCoin;		
	}
	
	//  ----  private  -----
	private void Reset(int mapmodelIndex)
	{
		// Reset moves the player into map pattern mapmodelIndex. It clears holes, missiles and
		// effects, then swaps the ground and the map objects, places the player at a red docan,
		// and switches the terrain.
		MapModel igMapModel = mapModels[mapmodelIndex];

		drawHoleManager.ClearHoles();
		groundManager.Switch(igMapModel.groundType);
		MissileHandler.Clear();
		FxHandler.Clear();

		mapObjectManagerSwitcher.Switch(igMapModel.terrainAndMapObjectsNumber);

		Vector3	startPosition = Vector3.zero;

		List<Vector3> list = mapObjectManagerSwitcher.GetRedDocanPositions();
        
        // If there are no red docans, an error is logged and the scene's Start marker is used
        // instead.
        if (list == null)
		{
			Debug.LogError ("no red docan");
			startPosition = startPositionTransform.position;
		} 
		else 
		{
			// 全キャラクター
			List<EntityCharacter> orderedCharList = gameData.orderedCharacters;
			// Moving the player to index 0 keeps it away from the entry used as the target below.
			gameData.orderedCharacters.Remove (player);
			gameData.orderedCharacters.Insert (0, player);

			Vector3 targetCharacterPos = Vector3.zero;
			if (orderedCharList.Count < 3)
			{
				targetCharacterPos = enterDocanPosition;

			} 
			else 
			{
				// With three or more entries, the target is the character second from the end. For
				// example, with a count of 5 that is index 3.
				targetCharacterPos = gameData.orderedCharacters [orderedCharList.Count - 2].modelCenterTransform.position;
			}
			
			// The nearest red docan to the target wins. The test is strict, so the first of two
			// equally near docans is kept.
			float queDistance = float.PositiveInfinity;  //どんな距離よりも大きい初期値
			float loopDistance;
			Vector3 queRedDocanPosition = Vector3.zero;
			foreach (Vector3 redDocanPositions in list) {
				loopDistance = Vector3.Distance( redDocanPositions , targetCharacterPos );

				if( queDistance > loopDistance )
				{
					queDistance = loopDistance;
					queRedDocanPosition = redDocanPositions;

				}
			}
			
			startPosition = queRedDocanPosition;
		}
        
		// The offset between the player's root and its model centre is added, so the model centre,
		// not the root, lands on the docan. z is taken from PCharactersRoot.
		startPosition += player.transform.position - player.modelCenterTransform.position;
		startPosition.z = GameObject.FindWithTag("PCharactersRoot").transform.position.z;

		// The player's mapId must change before OnReset, which runs at the end, compares every
		// character against it.
		player.MapChanged ( startPosition , mapmodelIndex );
		cameraManager.SetTarget (player.transform, groundManager.transform, player.currentSpeedProperty, player.maxSpeedProperty);
		mapObjectManagerSwitcher.editableMapObjectManager.DeployFirstObjects ();
		terrainManagerSwitcher.Switch (igMapModel.terrainAndMapObjectsNumber);

		//　　下の文は、開始地点の表示をするかを判断する
		startPositionTransform.parent.gameObject.SetActive(player.mapId == 0);

		OnReset();
	}
	
	// --- EntityCharacterイベント受け取り - ---
	// キャラクター追加時
	void OnCharacterIsAdded( EntityCharacter character )
	{
		// The character is registered with the NPC regulator, with hole drawing, and with the
		// gameData lists. The remaining lines attach this scene's per-character handlers.
		npcSpawnerManager.GetComponent<NPCRegulator> ().OnCharactorAdd (character);
		drawHoleManager.AddTransform( character.holeDrawPointTransform, DrawHoleManager.DrawHoleType.character, character.transform );
		OnOnCharacterIsAdded (character);

		// ミサイルを発射したとき
		character.onShoot += (EntityCharacter targetCharacter) => {
			// The missile inherits the shooter's velocity and the sign of its x scale. The missile
			// also gets its own hole trail, tied to the shooter.
			EntityMissile missile = MissileHandler.Shoot( MissileHandler.eMissile.m01 , character.rigidbody2d.velocity , character , targetCharacter ,character.transform.localScale.x );

			drawHoleManager.AddTransform( missile.transform, DrawHoleManager.DrawHoleType.missile, character.transform );

			cameraManager.MissileZoomOut();
			character.onShootForWipeWindow.Call( missile );
		};

		// キャラクターに衝突したとき
		character.onCollided += (Collider2D collider2d) => {
			// The colliding object's tag decides the reaction. Cars press the character. Other
			// characters deal damage each frame, scaled by deltaTime.
			switch ( collider2d.gameObject.tag ) {
				case "Car" :						
					character.Pressed();
					break;
				case "NPC": 
				case "Player":
				case "NetworkPlayer": 
				{
					// チュートリアル中は効果音が必要ないので、処理を分ける
					if (character.gameObject.tag == "Player" && ShouldPlaySE()) {
						soundManager.PlaySEIfNotPlaying( eSoundEffect.ID019_Crash );
					}

					// The EntityCharacter sits on the grandparent of the collider's object.
					cacheCharacter = collider2d.transform.parent.parent.GetComponent<EntityCharacter>();
					FxHandler.CreateIfNotCreated(eFx.fx_hit_2, character.modelCenterTransform , 1.0f);
					// Damage is attack per second, doubled for big characters. For example, attack
					// 10 on a big character is 20, which at deltaTime 0.02 is 0.4 per frame.
					float damage = cacheCharacter.attack * ( cacheCharacter.isBig ? 2.0f : 1.0f );
					damage *= Time.deltaTime;
					character.Damaged( damage , collider2d.gameObject.tag == "NPC" );

					break;
				}
				default: 
					break;
			}
		};

		// 緊急ピットに留まったときの回復
		character.isStayProperty
		.DistinctUntilChanged()
		.Where( isstay => isstay == true )
		.SelectMany( _ => EmergencyPitHandler.SupplyEnergy( character.modelCenterTransform , character.normerelView.viewID == player.normerelView.viewID ) )
		.Subscribe( _ => {
			if( character.isThundered == true )
			{
				character.CancelThundered();
			}
			else
			{
			  character.HPRecover(1.0f);
			}}
		, err => Debug.LogError(err) )
		.AddTo(character.commonDisposables);

		//  ----  EntityCharacter初回更新以降のコールバック   -----
		eMachineColor machineColorSp = character.MachineColor;
		// Markers for NPCs always use Color00, whatever their machine colour.
		if (character.gameObject.tag == "NPC") {
			machineColorSp = eMachineColor.Color00; 
		}
		
		uiMarkerManager.AddTraget( character.modelCenterTransform,character.machineId, character.mgmProperty, character.currentHPProperty, character.maxHPProperty.Value, character.name, machineColorSp );
		
		character.onUseNet = ( Vector3 networksorucepos ) => 
		{
			// The net is launched from the given source position, facing by the model's x scale.
			// The net is then passed on to the wipe window hook.
			Net net = NetHandler.UseNet( character, networksorucepos, character.modelCenterTransform.localScale.x ); 
            character.onUseNetForWipeWindow.Call< Net >( net );
		};
		
		character.onUnCapturedByNet = () => 
		{ 
			// This releases the "net" UI lock that NetHandler.onHitCharacter takes when the player
			// is caught.
			if( character.Equals( player ) == true )
			{
				UIHandler.UnLock("net");
			}
		};

		character.onDropItem = ( EntityCharacter srcChara, int itemid ) => 
		{ 
			soundManager.PlaySE(eSoundEffect.ID026_DropItem);
            
			// srcChara receives the item id, with an absorb effect drawn between the two
			// characters.
			ItemGetHandler.Absorb( srcChara.modelCenterTransform , character.modelCenterTransform , itemid );
			srcChara.GetItem( itemid );
		};

		character.onUseThunder = () => 
		{
			// 画面を白で隠す
			thunderWhiteout.alpha = 1;
			var twoTween = DOTween.To(
				() => thunderWhiteout.alpha,
				        x => thunderWhiteout.alpha = x,
				        0, 1).SetEase(thunderWhiteoutEasing);

			twoTween.Play();
		};

		character.cameraManager = cameraManager;
		
		// ロックオンした瞬間
		character.onLockon += (EntityCharacter _TargetCharacter) =>
		{
			// The handler acts on the player. A target whose x is behind the player's cannot be
			// locked on; it only gets a refusal sound.
			if (player.transform.position.x > _TargetCharacter.transform.position.x) {
				SoundManager.Instance.PlaySE (eSoundEffect.ID031_CannotLockon);
				return;
			}

			player.SetLockonTarget (_TargetCharacter);
		
			uiLockonManager.SetTarget (_TargetCharacter);
			
			// Only network players are told they were locked on, so that their own device shows
			// it.
			if (_TargetCharacter.gameObject.tag == "NetworkPlayer") {
				// 相手端末のLockon処理を呼び出す
				_TargetCharacter.Lockedon();
			}
		};
		
		// ロックオンされた瞬間
		character.onLockedon += () =>
		{
			uiLockonManager.SetPlayerLockedon( player.modelCenterTransform );
		};
		
		// ロックオンが解除された瞬間
		character.onClearLockedon += () =>
		{	
			uiLockonManager.ClearPlayerLockedon();
		};
	}

	void OnCharacterIsRemoved( EntityCharacter character )
	{
		// These delegates are cleared so that the removed character no longer calls into this
		// scene.
		character.onShoot = null;
		character.onCollided = null;
		character.onUseNet = null;
		character.onUnCapturedByNet = null;
		character.onDropItem = null;
		character.onUseThunder = null;
		character.onLockon = null;
		character.onLockedon = null;

		// Removal can run while the scene is being torn down and these managers are already
		// destroyed. Any exception becomes a warning.
		try
		{
			// The NPC regulator is told about the removal only while a network connection is up.
			if (NetworkService.isConnect == true) {
				npcSpawnerManager.GetComponent<NPCRegulator> ().OnCharactorRemove (character);				
			}
			drawHoleManager.RemoveTransform( character.holeDrawPointTransform );
			uiMarkerManager.RemoveTarget( character.modelCenterTransform );
			OnOnCharacterIsRemoved (character);

			FxHandler.Stop(character.modelCenterTransform);
		}
		catch
		{
			Debug.LogWarning("probably something is already destroyed by scene-change, before EntityCharacter.onRemoved in EntityCharacter.OnDestroy() by Kenta");
		}
	}
	
	void OnCharacterIsAppeared( EntityCharacter character ){
		// A character that reappears has its hole drawing point registered again, just as when it
		// was added.
		drawHoleManager.AddTransform( character.holeDrawPointTransform, DrawHoleManager.DrawHoleType.character, character.transform );
	}
	void OnCharacterIsDisppeared( EntityCharacter character ){
		// The same teardown guard as in OnCharacterIsRemoved applies here.
		try
		{
			drawHoleManager.RemoveTransform( character.holeDrawPointTransform );
			FxHandler.Stop(character.modelCenterTransform);
		}
		catch
		{
			Debug.LogWarning("probably something is already destroyed by scene-change, before EntityCharacter.OnCharacterIsDisppeared by Kenta");
		}
	}

	// 初回更新前
	protected virtual void Awake() {
		// The start marker is looked up by path under this object. Reset and Start both use it as
		// the fallback and spawn point.
		startPositionTransform = transform.Find( "MapObjects/Positions/Start" );

		gameData = GameSceneData.Instance;
		// These values are copied from the fields at Awake, so gameData gets whatever the fields
		// hold at that moment.
		gameData.goalPositionX = goalPositionX;
		gameData.goalPrizeCoinSetting_Solo = goalPrizeCoinSetting_Solo;
		gameData.goalPrizeCoinSetting_Multi = goalPrizeCoinSetting_Multi;
		gameData.goalFirstPrizeCoinSetting = goalFirstPrizeCoinSetting;

		globalData = GlobalData.Instance;
	}

	// プレイヤーの状態が Lock ではないかどうか
	public bool ShouldPlaySE() {
		// Sounds are suppressed while there is no player or while the player is locked.
		if( player == null )
		{
			return false;
		}
		if (player.isLock == true) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// The loading screen is shown for five seconds, updating every 0.1 s. The percentage is
	/// elapsed seconds times 10, plus 50, clamped to 50–100. For example, 2 s shows 70. Then it
	/// shows 100 for 0.25 s and hides.
	/// </summary>
	IEnumerator LoadingSequence() {
		uiNowLoadingController.gameObject.SetActive (true);
		float _StartTime = Time.time;
		WaitForSeconds _Wait = new WaitForSeconds (0.1f);
		while (_StartTime + 5.0f > Time.time) {
			float _Percent = (Time.time - _StartTime) * 10.0f + 50.0f;
			_Percent = Mathf.Clamp (_Percent, 50f, 100f);
			uiNowLoadingController.LoadPercentage = _Percent;
			yield return _Wait;
		}
		uiNowLoadingController.LoadPercentage = 100.0f;
		yield return new WaitForSeconds (0.25f);
		uiNowLoadingController.gameObject.SetActive (false);
	}

	// 初回更新前
	protected virtual IEnumerator Start() {

		// Start is a coroutine. It finishes its setup, then waits through loading, tutorial and
		// countdown before gameplay begins.
		soundManager = SoundManager.Instance;

		// ゲームフローUIの取得
		uiGameFlow = GameFlow.GetComponent<UI.UIGameFlowController>();

		// ゲームフローUIの上にロードUIが来るのはおかしいので、
		// フローを最背面化
		GameFlow.SafeSetActive(false);

		// From here on, every value pushed into lightColorProperty is written to lightMaterial.
		if( lightColorProperty == null ) lightColorProperty = new ReactiveProperty<Color> ( lightMaterial.color );
		lightColorProperty.Subscribe ( inColor => lightMaterial.color = inColor ); 
		
		// UI表示
		uiMarkerManager = UIHandler.Push<UI.UIMarkerManager>( eUI.game_marker );

		// キャラクターイベント受け取りの受け口を登録
		EntityCharacter.onAdded = OnCharacterIsAdded;
		EntityCharacter.onRemoved = OnCharacterIsRemoved;
		EntityCharacter.onAppear = OnCharacterIsAppeared;
		EntityCharacter.onDisappear = OnCharacterIsDisppeared;

		// The loading sequence plays only inside a network room. Otherwise the loading UI is
		// hidden straight away.
		if (NetworkService.isConnect == true && NetworkService.isInRoom == true) {
			yield return StartCoroutine (LoadingSequence ());
		} else {
			uiNowLoadingController.gameObject.SetActive( false );
		}

		startPositionTransform.gameObject.SetActive(true);
		
		Transform pCharacterRootTransform = GameObject.FindWithTag( "PCharactersRoot" ).transform;
		// プレイヤーをオブジェクト化
		int SeparateIndex = Mathf.Min( 2 , npcSpawnerManager.npcCount );
		if (NetworkService.isConnect == true && NetworkService.isInRoom == true) {
			// The player's status is published under the custom parameter key "s".
			Hashtable settings = new Hashtable();
			settings["s"] = PlayerStatus.ig.ToString();
			NormerelNetwork.SetPlayerCustomParameters (settings);
			
			List<NormerelPlayer> orderedNormerelPlayerList = NormerelNetwork.playerList.OrderBy( p => p.ID ).ToList();
			
			Vector3 _Position = startPositionTransform.position;
			_Position.y -= ( orderedNormerelPlayerList.FindIndex( p => p.ID == NormerelNetwork.player.ID ) + 1 + SeparateIndex )* MySetting.CharacterYIntervalOnStart;
			
			_Position.z = pCharacterRootTransform.position.z;

			object[] args = {
				gameData.selectedMachineId ,
				globalData.sPlayerName ,					//プレイヤー名
				globalData.iMachineColor,				//機体カラー
			};
			
			player = NormerelNetwork.Instantiate("Prefabs/Machines/PCharacter", _Position, Quaternion.Euler(0, 90, 0) , 0 , args , false )
				.GetComponent< PCharacter >();
		} else {
			Vector3 _Position = startPositionTransform.position;
			if (bTutorial == true) {
				// In the tutorial the player starts at the fixed height y = 20 instead of a start
				// row.
				_Position.y = 20.0f;
			} else {
				_Position.y -= (SeparateIndex + 1) * MySetting.CharacterYIntervalOnStart;
			}
			_Position.z = pCharacterRootTransform.position.z;

			GameObject playerObject = ResourcesWrapper.Load<GameObject>( "Prefabs/Machines/PCharacter" );
			player = Instantiate( playerObject, _Position, Quaternion.identity, pCharacterRootTransform )
				.GetComponent< PCharacter >();

			player.machineId = gameData.selectedMachineId;
			player.name = globalData.sPlayerName;
		}

		// The player stays locked until the countdown finishes, when it is unlocked further down
		// in Start.
		player.isLock = true;
		
		// num 0 plays the dive sound. num 1 removes the player's hole drawing, and num 2 adds it
		// back.
		player.onGoBackChain = (num) => 
		{
			if( num == 0 )
			{
				// 潜る効果音
				soundManager.PlaySE(eSoundEffect.ID010_Dive);
			}
			else if (num == 1) 
			{
				drawHoleManager.RemoveTransform (player.holeDrawPointTransform );
			} else if (num == 2) {
				drawHoleManager.AddTransform (player.holeDrawPointTransform, DrawHoleManager.DrawHoleType.character, player.transform);

			}
		};
		
		// 緊急ピットに留まる状態が変わったとき
		player.isStayProperty
		.DistinctUntilChanged()
		.Subscribe( isstay => {
			// While the player stays in the pit, the engine sounds stop, a looping ambulance sound
			// plays, and the "epit" UI lock is held. Leaving the pit undoes both.
			if( isstay == true )
			{
				soundManager.StopAllEngineSE();
				soundManager.PlaySEIfNotPlaying( eSoundEffect.ID028_Ambulance, true );
				UIHandler.Lock("epit");
			}
			else
			{
				soundManager.StopSE( eSoundEffect.ID028_Ambulance );
				UIHandler.UnLock("epit");
			}
		} )
		.AddTo( player.commonDisposables );
		
		// プレイヤーキャラクター衝突判定
		player.onCollided += (Collider2D collider2d) => {
			switch (collider2d.gameObject.tag) {				
			case "NPC": 
			case "Player":
			case "NetworkPlayer": 
				// Characters hitting the player vibrate the device, but only if the device
				// supports vibration and the setting allows it.
				if (SystemInfo.supportsVibration && GlobalData.Instance.bUseVibration ) {
					Handheld.Vibrate();
				}
				break;
			default:
				break;
			}
		};

		// NPCs are spawned before the player is handed to gameData, with empty arrays for its last
		// two arguments.
		npcSpawnerManager.SpawnOnStartPosition();
		gameData.DoNotForgetToSetField( player,
		                               gameTimeProperty ,
		                               new int[]{},
		                               new int[]{}
		);

		//  ----  地面、速度グラフ   -----  
        groundManager.Switch(mapModels[mapModelsIndex].groundType);

		//  ----  カメラ   -----  
		cameraManager.SetTarget (player.transform, groundManager.transform, player.currentSpeedProperty, player.maxSpeedProperty);

		//  ----  地形   -----  
		terrainManagerSwitcher.Switch (mapModels [mapModelsIndex].terrainAndMapObjectsNumber);

		//  ----  地上物   -----  
		mapObjectManagerSwitcher.Switch (mapModels [mapModelsIndex].terrainAndMapObjectsNumber);

		//  ----  穴の形状   -----  
		drawHoleManager.onHoleAdded = ( Transform holeTransform ) => 
		{
			// The terrain for a new hole is sampled below the hole, lowered by the camera's hole
			// offset, at z = 0.
			cachePosition = holeTransform.position;
			cachePosition.y -= cameraManager.holeCamOffsetPositiony;
			cachePosition.z = 0.0f;
			return terrainManagerSwitcher.currentManager.TerrainEnum( cachePosition );
		};

		//  ----  地形チャンク増減コールバック   -----
		terrainManagerSwitcher.onNewChunkAdded = ( eTerrain terarinEnum , GameObject chunkobj , Terrain2D terrain2d ) =>
		{
			// チュートリアルの時は、生成処理しないようにする
			if (bTutorial == true) {
				return;
			}
			// Random objects for a new chunk are placed at control point Count - 4, at a random
			// parameter between 0 and 0.8. In the tutorial nothing is generated.
			cacheRandomMapObjectManagerParameter.terrain = terarinEnum;
			cacheRandomMapObjectManagerParameter.position = terrain2d.GetPoint( terrain2d.ControlPoints.Count - 4,UnityEngine.Random.Range(0.0f,0.8f));
			cacheRandomMapObjectManagerParameter.chunkObject = chunkobj;
			
			mapObjectManagerSwitcher.GenerateRandomObjects ( cacheRandomMapObjectManagerParameter );
		};

		//  ----  チャンクが消える直前   -----
		terrainManagerSwitcher.onChunkDeleted = ( eTerrain terrainEnum,GameObject chunkobj ) =>
		{		
			// The random objects that belong to a chunk are removed before the chunk goes away.
			mapObjectManagerSwitcher.DeleteRandomObjects(chunkobj);
		};

		//  ----  ミサイルのコールバック  -----
		MissileHandler.onHit = (EntityMissile missile) => 
		{
			EntityCharacter hit = missile.hitObject.GetComponent<EntityCharacter>();
			if (hit != null) {				
				soundManager.PlaySE(eSoundEffect.ID013_MissileHit );
                
				// Damage is doubled when the shooter is big. The target also drops an item to the
				// shooter and has its speed halved.
				float damage = missile.attack * ( missile.srcEntityCharacter.isBig ? 2.0f : 1.0f );
				hit.Damaged( damage , false );
				hit.DropItem( missile.srcEntityCharacter );
				Actor actor = hit.actorComponent;				
				actor.ChangeSpeedSuddenly( actor.currentSpeed * 0.5f );

			}
			// The missile's hole trail and effect are cleared whether or not it hit a character.
			// The lock-on is cleared only for the player's own missiles.
			drawHoleManager.RemoveTransform (missile.transform);
			FxHandler.Create (eFx.fx_missile_4, missile.transform.position , 1.0f);

			if ( missile.srcEntityCharacter == player )
			{
				uiLockonManager.ClearTarget();
			}
		};
	
		//  ----  ミサイルがタイムアウトしたとき   -----
		MissileHandler.onTimedOut = (EntityMissile missile) => 
		{
			// A timed-out missile leaves one hole sized by oneShotScale, plus an explosion scaled
			// by that value and the missile's x scale.
			drawHoleManager.OneShot(missile.transform, missile.oneShotScale);
			FxHandler.Create (eFx.fx_missile_4, missile.transform.position , missile.oneShotScale * missile.transform.localScale.x );
			drawHoleManager.RemoveTransform (missile.transform);
		
			// ミサイルが Hit しないで Timeout した場合も、ロックオン目標をクリアする。
			if ( missile.srcEntityCharacter == player )
			{
				uiLockonManager.ClearTarget();
			}
		};
		
		//  ----     ---  ネットのコールバック  ---    -----
		NetHandler.onHitCharacter = (Net net, EntityCharacter character) =>
		{
			// Only the player gets the "net" UI lock and the capture sound. Big characters keep
			// their items. Every caught character is slowed by the net settings.
			if (character.Equals (player) == true) {
				UIHandler.Lock ("net");
				soundManager.PlaySEIfNotPlaying (eSoundEffect.ID015_NetCaptured, false);      //捕まった効果音は、プレイヤーが捕まった場合だけ鳴らす
			}

			if (character.isBig == false) {
				character.DropItem (net.srcEntityCharacter);
			}
			character.CapturedByNet (MySetting.NetSpeedDecreaseMultiplier, MySetting.NetSpeedDecreaseTime);
		};
		
		//  ----  アイテム（コイン）のコールバック  -----
		mapObjectManagerSwitcher.onGetItem = (MO mapobj) => {
			// Only the local player collects coins. item_one gives 1, item_two 2, item_three 3,
			// and item_six 5, each with its own effect.
			if( mapobj.lastCollidedObject.tag != "Player" ) {
				return;
			}
			switch(mapobj.mapObjectEnum) {
			case eMapObject.item_one:
				gameData.coinProperty.Value += 1;
				FxHandler.Create(eFx.fx_get_3 , mapobj.transform.position ,1.0f);
				soundManager.PlaySEReuse(eSoundEffect.ID025_GetCoin);
				break;
			case eMapObject.item_two:
				gameData.coinProperty.Value += 2;
				FxHandler.Create(eFx.fx_get_5 , mapobj.transform.position ,1.0f);
				soundManager.PlaySEReuse(eSoundEffect.ID025_GetCoin);
				break;
			case eMapObject.item_three:
				gameData.coinProperty.Value += 3;
				FxHandler.Create(eFx.fx_get_6 , mapobj.transform.position ,1.0f);
				soundManager.PlaySEReuse(eSoundEffect.ID025_GetCoin);
				break;
			case eMapObject.item_six:
				gameData.coinProperty.Value += 5;
				FxHandler.Create(eFx.fx_get_2 , mapobj.transform.position ,1.0f);
				soundManager.PlaySEReuse(eSoundEffect.ID025_GetCoin);
				break;
			default:
				break;
			}
		};
		
		//  ----  お宝  -----
		mapObjectManagerSwitcher.onGetTreasure = (MO mapobj) => {
			// Treasure taken by an NPC is drawn for that NPC. Treasure taken by the local or a
			// network player goes to the slot manager below.
			bool isPlayerAction = mapobj.lastCollidedObject.tag == "Player" || mapobj.lastCollidedObject.tag == "NetworkPlayer";
			
			if( !isPlayerAction ){
				//--  取得したのはNPCだった --//
				NPCharacter npc = mapobj.lastCollidedObject.GetComponentInParent<NPCharacter>();
				if( npc != null ){
					uiTreasureSlotManager.LotteryForNPC( mapobj.mapObjectEnum , (eRaceItem p_RaceItem)=>{
				       eItem igItem = (eItem)p_RaceItem;
	 		            
				       // When the NPC already holds an item, it uses the won item at once half of
				       // the time. Otherwise it stores the item.
				       if(npc.HasItemNum() >= 1 && UnityEngine.Random.Range(0,256) < NPCharacter.USE_ITEM_INSTANT_PROB ){
						 npc.UseItem( igItem );
						
				       }else{
						 npc.GetItem( (int)igItem );
						
				       }
					});
				}else{
					Debug.LogError( "onGetTreasure:NPC is NULL " + mapobj.lastCollidedObject.name );
				}
				return;
			}
			
			switch(mapobj.mapObjectEnum) {
			case eMapObject.treasure_one:
			case eMapObject.treasure_two:					
				bool useTreasure = false;
				bool playerHasNoItem = player.HasNoItem(0);
                EntityCharacter character = null;
                
                // With two or more players, the player at index 0 of orderedPlayers is compared;
                // otherwise index 0 of orderedCharacters. Index 0 is the lowest mgmProperty in
                // these ascending lists.
                if (gameData.orderedPlayers.Count >= 2)
                    character = gameData.orderedPlayers[0];
                else
                    character = gameData.orderedCharacters[ 0 ];
                
				bool playerIsnt1st =  character == player;
				
				EntityCharacter lastPlayer = gameData.orderedCharacters[ gameData.orderedCharacters.Count - 1 ];
				bool is2NDPlayerKyoriSatisfication = lastPlayer.mgmProperty.Value - player.mgmProperty.Value >= 200;
				
				// useTreasure requires three things: the player holds no item, the compared
				// character is the player, and the last ordered character is at least 200 ahead.
				// For example, 950 against 700 is a gap of 250, which passes.
				useTreasure = playerHasNoItem && playerIsnt1st && is2NDPlayerKyoriSatisfication;
				
				uiTreasureSlotManager.AddTreasure( mapobj.mapObjectEnum, (eRaceItem getitem) => 
				{
					gameData.AddItem( (int)getitem );
					
				} , useTreasure );
				
				FxHandler.Create (eFx.fx_get_1, mapobj.transform.position , 1.0f);
				soundManager.PlaySE(eSoundEffect.ID022_GetTreasure);
				
				break;
				
			default:
				Debug.LogWarning( "something is strange in onGetTreasure " + mapobj.mapObjectEnum );
				break;
			}
			
		};
		
		
		//  ----  障害や家などの壁に当たったとき or 道路の穴に嵌まった  -----
		mapObjectManagerSwitcher.onHitObstacle = (MO mapobj) =>
		{
			switch(mapobj.mapObjectEnum) {
			case eMapObject.obstacle_one:
				if( mapobj.lastCollidedObject.tag != "Player" )
				{
					return;
				}

				// 進行方向によって、ステージセットを変える
				int addValue = 1;
				// Even indices step up and odd indices step down, so the patterns pair as 0↔1, 2↔3
				// and so on.
				if( ( mapModelsIndex % 2 ) == 1 ){
					addValue = -1;
				}
				
				mapModelsIndex = mapModelsIndex + addValue;     
				
				// The docan position is stored before Reset, which may aim at it.
				enterDocanPosition = mapobj.transform.position;
				Reset(mapModelsIndex);

				break;
			case eMapObject.obstacle_three:		// step
			case eMapObject.obstacle_four:		// ie
			case eMapObject.obstacle_eight:		// ietate
			case eMapObject.obstacle_nine:		// kaseki1
			case eMapObject.obstacle_ten:		// kaseki2
			case eMapObject.obstacle_eleven:	// kaseki3
				// Breakable obstacles react only to characters. The three kaseki types also spawn
				// a break effect.
				if( mapobj.lastCollidedObject.tag != "NetworkPlayer"
				 && mapobj.lastCollidedObject.tag != "NPC"
				 && mapobj.lastCollidedObject.tag != "Player")
				{
					return;
				}

				// エフェクトの生成
				eFx fxid = eFx.none;
				if (mapobj.mapObjectEnum == eMapObject.obstacle_nine) {
					fxid = eFx.fx_break_kaseki1;
				} else if (mapobj.mapObjectEnum == eMapObject.obstacle_ten) {
					fxid = eFx.fx_break_kaseki2;
				} else if (mapobj.mapObjectEnum == eMapObject.obstacle_eleven) {
					fxid = eFx.fx_break_kaseki3;
				}
				if (fxid != eFx.none) {
					FxHandler.Create (fxid , mapobj.transform.position, 1.0f);
				}


				// The collider's grandparent is stored back into lastCollidedObject. It holds the
				// EntityCharacter.
				mapobj.lastCollidedObject = mapobj.lastCollidedObject.transform.parent.parent.gameObject;					
				EntityCharacter entity = mapobj.lastCollidedObject.GetComponent<EntityCharacter>();
				// Dashing or big characters pass through without clashing.
				if (entity.actorComponent.isDash == false && entity.isBig == false )
				{						
					
					// チュートリアル中は再生しない
					if (mapobj.lastCollidedObject.tag == "Player" && ShouldPlaySE()) {
						soundManager.PlaySEIfNotPlaying( eSoundEffect.ID019_Crash );
					}
					
					// 縦向きの家ではサイドで潰されないようにする
					bool isSidePressBl = mapobj.mapObjectEnum != eMapObject.obstacle_eight;
					entity.Clash( isSidePressBl );
				}
				break;
			default:
				Debug.LogWarning( "something is strange in onHitObstacle " + mapobj.mapObjectEnum );
				break;
			}
		};

		//  ----  予備の壊れ方などのコールバック  -----
		mapObjectManagerSwitcher.onHitReserve = (MO mapobj) =>
		{
			// Only the local player triggers reserve objects. reserve_one clears the thunder
			// state, or else recovers 1 HP.
			if( mapobj.lastCollidedObject.tag != "Player" )
			{
				return;
			}
			switch(mapobj.mapObjectEnum) {
			case eMapObject.reserve_one:
				
				if (player.isThundered == true)
				{
					player.CancelThundered();
				}
				else
				{
				  player.HPRecover(1.0f);
				}
			
								
				break;
			default:
				Debug.LogWarning( "something is strange! in onHitReserve " + mapobj.mapObjectEnum );
				break;
			}			
		};
		
		uiLockonManager.onTargetOut = (EntityCharacter _TargetCharacter) =>
		{
			// The player's lock-on is cleared even when the target object is already gone. Only
			// network targets are told to clear their locked-on state.
			player.ClearLockonTarget();
			
			// ターゲットが既に破棄されている場合がある
			if( _TargetCharacter != null )
			{
				if (_TargetCharacter.gameObject.tag == "NetworkPlayer") {
					_TargetCharacter.ClearLockedon();
				}
			}
		};
		
		//  ----  UIが立ち上げられた前提   -----
		// == チュートリアル状態かの判定をして、ゲームフローを制御 ==
		if ( bTutorial == true )
		{
			// The tutorial flow shows messages 1 to 10, and onEnd calls OnEndTutorial. The
			// coroutine continues only when the player has started and the tutorial progress has
			// left Initial.
			mapObjectManagerSwitcher.editableMapObjectManager.DeployFirstObjects ();
			uiGameFlow.Type = eGameFlowType.Tutorial;
			uiGameFlow.Level = 1;
			uiGameFlow.Rank = 0;
			uiGameFlow.Msg = 1;
			uiGameFlow.MsgEnd = 10;
			uiGameFlow.onEnd.RemoveAllListeners( );
			uiGameFlow.onEnd.AddListener( OnEndTutorial );
			GameFlow.SafeSetActive(true);
			
			while( player.isStartDone == false || eTutorialProgress == eTutorial.Initial )
				yield return null;
		}
		else	// 通常時
		{
			//  ----  プレイヤーがスポーンするまで待つ   -----
			while ( player.isStartDone == false )
			{
				yield return null;	
			}
		}

		//  ==  カウントダウン  ==

		soundManager.PlaySE(eSoundEffect.ID004_CountDown);
		UIHandler.Push( eUI.game_start );
		
		float fStartWaitTime = Time.time;
		// The coroutine waits until PCharactersRoot holds as many children as the network player
		// list, giving up after 15 seconds.
		while( pCharacterRootTransform.childCount < NormerelNetwork.playerList.Length )
	    {
			if( Time.time - fStartWaitTime > 15.0f )
			{
				break;
			}
			
			yield return null;
		}
		
		
		//  ゲーム中フラグ立てられるまで待つ(カウントダウンが終わるまで待つ)
		while( gameData.isReadyToStart == false )
		{
			yield return null;
		}

		// プレイヤーのヘッドライトを点灯
		TurnOnAllPlayerHeadLight ();

		soundManager.PlayBGM( eBGM.ID002_Main, true );

		// The player and the NPCs are released together. Update's gameTimeProperty counts from
		// gameStartTime.
		player.isLock = false;
		npcSpawnerManager.UnLockAll();
		
		gameData.gameStartTime = Time.time;
		
		StartWhenPlayerIsInstantiated();
	}

	/// <summary>
	/// すべてのキャラクターの「ヘッドライト」コンポーネントを点灯にする
	/// </summary>
	private void TurnOnAllPlayerHeadLight(){
		foreach (EntityCharacter character in gameData.allCharacters) {
			// Each character's headlight is looked up by child name. Characters without one are
			// skipped.
			GameObject obj = character.gameObject.FindGameObjectInChildren ("headlight");
			if( obj ){
				obj.gameObject.SetActive (true);
			}
		}
	}

	// チュートリアルが終了した時に呼ばれるメソッド
	void OnEndTutorial()
	{		
		// チュートリアルの進行状況を更新
		eTutorialProgress = (eTutorial) ( (int)( eTutorialProgress + 1 ) );
		GameFlow.SafeSetActive(false);// ゲームフローUIを消す
	}
	
	// プレイヤーインスタンスが生成された時
	void StartWhenPlayerIsInstantiated()
	{
		// The HUD, slot, wipe window and input UIs are pushed only after the countdown. A starter
		// treasure is then added with useTreasure false.
		UIHandler.Push( eUI.game_main_hud );
		uiTreasureSlotManager = UIHandler.Push< UI.UITreasureSlotManager >( eUI.game_slot );
		UIHandler.Push( eUI.game_wipewindow );
		uiUserInputController = UIHandler.Push< UI.UIUserInputController >( eUI.game_userinput );
	
		eMapObject tresureBoxID = eMapObject.treasure_one;
		// Integer Range(0,2) returns 0 or 1, so each box is equally likely.
		if(UnityEngine.Random.Range(0,2)==1){
			tresureBoxID = eMapObject.treasure_two; 
		}
		
		uiTreasureSlotManager.AddTreasure( tresureBoxID, ( eRaceItem getitem ) =>
		{
		 	gameData.AddItem( (int)getitem );
			
		} , false );
	}
	
	// シーンから削除されるとき
	protected virtual void OnDestroy()
	{		
		// The static and manager hooks set in Start are cleared, so destroyed scene objects are no
		// longer called.
		soundManager.StopBGM();
		soundManager.StopAllSE();

		drawHoleManager.onHoleAdded = null;
		terrainManagerSwitcher.onNewChunkAdded = null;
		terrainManagerSwitcher.onChunkDeleted = null;
	
		EntityCharacter.onAdded = null;
		EntityCharacter.onRemoved = null;
		EntityCharacter.onAppear = null;
		EntityCharacter.onDisappear = null;

		NetHandler.onHitCharacter = null;
		MissileHandler.onTimedOut = null;
		MissileHandler.onHit = null;
		
		player.onGoBackChain = null;
		player.onCollided = null;
		
		UIHandler.PopAll();
		
		StopAllCoroutines();
	}
	
	// 毎フレーム
	protected virtual void Update () {
		// Outside offline single play, losing the connection or the room loads scene 1.
		if (gameData.isOfflineSinglePlayMode == false) 
		{
			if (NetworkService.isConnect == false || NetworkService.isInRoom == false) {
				SceneManagerWrapper.LoadScene( 1 );
				return;
			}
		}
		
		if( 
			player == null 
		 ||	gameData.isReadyToStart == false 
		)
		{
			return;
		}
		
		// ゴール時
		if( player.isGoal == true )
		{
			// ゴールしているなら、すでにやるべきことは終わっているので
			// ゴール後の処理は一切しない
		}
		else
		{
			// Crossing goalPositionX in the tutorial sends the player back to the start x and
			// rebuilds the map. In a real race it triggers the goal sequence.
			if (goalPositionX < player.transform.position.x ) 
			{
				if ( bTutorial == true )
				{
					MapModel igMapModel = mapModels[ mapModelsIndex ];
					Vector3 tutotialReatempPos =	player.transform.position;
					tutotialReatempPos.x = startPositionTransform.position.x;
					player.transform.position 	= tutotialReatempPos;
					cameraManager.SetTarget (player.transform, groundManager.transform, player.currentSpeedProperty, player.maxSpeedProperty);
					mapObjectManagerSwitcher.editableMapObjectManager.DeployFirstObjects ();
					terrainManagerSwitcher.Switch (igMapModel.terrainAndMapObjectsNumber);
					
				}
				else
				{
					soundManager.PlaySE(eSoundEffect.ID005_Goal);
					
					//  ゴール後の前処理
					cameraManager.Stop();
					groundManager.StopScroll();
					player.DoGoal();
					
					//	結果画面に行くまでのUIはいったん消す
					UIHandler.PopAll();
					
					// The goal UI gets the flow and prize objects before it is pushed. If it
					// cannot be fetched, nothing is shown.
					UI.UIGoalController ui_goal = UIHandler.Get<UI.UIGoalController>( eUI.game_goal );
					if( ui_goal != null )
					{
						ui_goal.GameFlow 			= GameFlow;
						ui_goal.PrizeWinning 		= PrizeWinning;
						ui_goal.PopSelectWindow 	= PopSelectWindow;
						ui_goal.PopMsgWindow 		= PopMsgWindow;
						UIHandler.Push<UI.UIGoalController>( eUI.game_goal );	
					}
				}
			} 
			else					// 通常の走行時
			{
				//  ----  プレイヤーに当たっている地形   -----
				cachePosition = player.holeHitPointTransform.position;
				// Terrain is sampled at the hole hit point, moved 20 units down on z.
				cachePosition.z -= 20;
				cacheTerrain = terrainManagerSwitcher.currentManager.TerrainEnum(cachePosition );
				
				//  ----  速度   -----
				bool bIsDigHole = drawHoleManager.IsHit( cachePosition);
				// Inside a dug hole, speed uses eTerrain.none. A big player always uses suna.
				// Otherwise speed uses the sampled terrain.
				if( bIsDigHole == true )
				{
					player.CalculateMeterPerSecondOnUpdate ( eTerrain.none );
				}
				else if(player.isBig == true)
				{
					player.CalculateMeterPerSecondOnUpdate ( eTerrain.suna );
				}
				else
				{
					player.CalculateMeterPerSecondOnUpdate ( cacheTerrain );
				}
				
				//  ----  掘削Fx   -----
				if( terrainManagerSwitcher.currentManager.IsCloseOrAboveGround( player.holeHitPointTransform.position ) == false
				 &&	player.isStayProperty.Value == false 
				 &&	MySetting.Terrain2DiggigFx.TryGetValue( cacheTerrain , out cacheDiggingFx ) == true 
				 &&	player.isBack == false
				 )
				{
					FxHandler.CreateIfNotCreated(cacheDiggingFx, player.transform, 1.0f);
					
					// 削った時の音
					if( globalData.bMuteSE == false && globalData.bMuteDiggingSE == false && bIsDigHole == false )
					{

						// A squared distance over 6 means about 2.45 units moved since the last
						// dig sound.
						if( Vector3.SqrMagnitude( cachePosition - prevDigSoundPlayedPos ) > 6 )		// 前回鳴らした位置から一定距離以上移動したとき
						{
							AudioSource newPlayedSound = null;
							switch( cacheTerrain )
							{
							case eTerrain.suna:
								// Integer Range excludes its maximum, so the +1 lets ID050_sand_3
								// be chosen along with ID048 and the IDs between.
								eSoundEffect soundeffect = (eSoundEffect)UnityEngine.Random.Range( (int)eSoundEffect.ID048_sand_1 , (int)eSoundEffect.ID050_sand_3 + 1 );
								newPlayedSound = soundManager.PlaySEReuse( soundeffect );
								break;
							case eTerrain.tsuchi:
								newPlayedSound = soundManager.PlaySEReuse( eSoundEffect.ID008_Dig_Dirt );
								break;
							case eTerrain.nendo:
								newPlayedSound = soundManager.PlaySEReuse( eSoundEffect.ID008_Dig_Clay );
								break;
							case eTerrain.magma:
								newPlayedSound = soundManager.PlaySEReuse( eSoundEffect.ID008_Dig_Magma );
								break;
							}
							// While thundered, the dig sound plays at double pitch.
							if( player.isThundered == true )
							{
								newPlayedSound.pitch *= 2.0f;
							}
							
							// 音を鳴らした場所を記録する
							prevDigSoundPlayedPos = cachePosition;								
						}
					}
				}
				
				//  ----  体力減少   -----
				cacheTerrain = terrainManagerSwitcher.currentManager.TerrainEnum(player.transform.position);
				player.HPDecreaseOnUpdate ( cacheTerrain );
			}
		}
		
		//  ++++  シーンに関わらず進行するゲーム処理   ++++
		//  ----  Npc   -----
		npcSpawnerManager.OnUpdate();

		//  ----  カメラ   -----
		cameraManager.JumpZoomOut (Mathf.Clamp01(player.transform.position.y - player.radius - groundManager.transform.position.y));

		// Game time is counted from gameStartTime, which Start sets when the player is unlocked.
		gameTimeProperty.Value = Time.time - gameData.gameStartTime;
		
		// OnUpdate runs after the NPC update, so goal locks use this frame's positions.
		OnUpdate();
	}
	
	// 毎フレームの後始末
	void LateUpdate()
	{
		// The ordered lists are rebuilt after all Update calls, so LateUpdate reads this frame's
		// positions.
		OnLateUpdate ();
	}

	private float mDbgDigSEPitch = 1.0f;
}
