/*
 * Runs the goal results screen and decides what follows it. Show finds the own player's entry in
 * the shared ranking list and notes whether it came first and its goal time. Update draws every
 * ranking line once three seconds have passed. On OK, a story sequence, an ad offer or the prize
 * screen is chosen, and most paths pay gold through GetGold, save user data and end in
 * MoveToNextScene.
 */
using System;
using System.Collections;
using AlneTec;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using System.Threading;
using UniRx;
using wvd = WrittenVariableData;

namespace UI
{

public class UIGoalController : UIController<UIGoalView>
{
	GameSceneData gameData;
	private float time;
	RankingModel cacheRankingModel;
	public GameObject GameFlow;
	public GameObject PrizeWinning;
	public GameObject PopSelectWindow;
	public GameObject PopMsgWindow;
	/// <summary>
	/// Captured before a Maio ad is shown, so that its end callback can post work back to it.
	/// </summary>
	SynchronizationContext context;
	UniRx.ReactiveProperty<bool> playerBoolProperty = new UniRx.ReactiveProperty<bool>();
	TimeSpan MyRecord = new TimeSpan();

	protected override IEnumerator Show ()
	{
		//広告が表示可能状態かチェック
		if (GlobalData.Instance.AdsType() == eAdsType.Maio)
		{
			MaioManager.IsReady();
		}

		gameData = GameSceneData.Instance;
		// Index 0 is first place. With no own-player entry the flag stays false and MyRecord stays
		// zero.
		for (int id = 0; id < gameData.rankingModels.Count; id++) {
			if (gameData.rankingModels [id].isOwnPlayer) {
				if (id == 0) {
					playerBoolProperty.Value = true;
				} else {
					playerBoolProperty.Value = false;
				}
				MyRecord = TimeSpan.FromSeconds(gameData.rankingModels[id].goalTime);
				break;
			}
		}
		view.Show(new UIGoalView.Model{
			playerMax = 8,
			playerBoolProperty = playerBoolProperty,
			onButtonOkClicked = OnButtonOkClicked,
		});
		yield break;
	}

	protected override void Hide(){
		base.Hide ();
	}

	private void Update(){
		time += Time.deltaTime;
		// time is never reset, so after three seconds every line is redrawn on each frame.
		if (time >= 3.0f && gameData != null && gameData.rankingModels != null && view != null) {
			for (int roop = 0; roop < gameData.rankingModels.Count; roop++) {
				cacheRankingModel = gameData.rankingModels [roop];
				view.ShowLine (roop, cacheRankingModel.name, cacheRankingModel.goalTime, cacheRankingModel.machineId, cacheRankingModel.isOwnPlayer, cacheRankingModel.machineColor);
			}
		}
	}

	/// <summary>
	/// Returns false when ads are off, the level is below 4000 or an ad-free period is valid, so
	/// level 3000 never offers an ad. Otherwise it asks the configured network, and any other ad
	/// type gives false.
	/// </summary>
	bool CheckShowAds() {
		GlobalData _GlobalData = GlobalData.Instance;

		// 広告確認チェック
		// 広告非表示設定確認チェック
		bool isNoAds = (_GlobalData.bNoAds || _GlobalData.iGameLevel < 4000 || _GlobalData.IsAdFreeValid());

		eAdsType adType = _GlobalData.AdsType();
		if (isNoAds)
		{
			return false;
		}
		bool bCheck = false;
		switch (adType)
		{
		case eAdsType.UnityAds:
			bCheck = Advertisement.IsReady ();
			break;

		case eAdsType.Maio:
			bCheck = MaioManager.IsReady ();
			break;
		}
		return bCheck;
	}

	/// <summary>
	/// Level 1000 always shows the sequence; 2000 needs course 5, 3000 needs course 6, and 4000
	/// needs course 7 plus a goal time below the unlock record. Level 5000 and any other level
	/// never show it.
	/// </summary>
	bool CheckShowGameFlow() {
		bool _bRet = false;
		GlobalData _GlobalData = GlobalData.Instance;
		switch (_GlobalData.iGameLevel) {
		case 1000: _bRet = true; break;
		case 2000: if (_GlobalData.NormalizedCurrentSelectCourse == 5) {
				_bRet = true;
			}
			break;
		case 3000: if (_GlobalData.NormalizedCurrentSelectCourse == 6) {
				_bRet = true;
			}
			break;
		case 4000: if (_GlobalData.NormalizedCurrentSelectCourse == 7) {
				if (MyRecord < MySetting.Lv5UnlockTimeRecord) {
					_bRet = true;
				}
			}
			break;
		case 5000: break; // Lv5をクリアしているので何もしない
		}
		return _bRet;
	}

	/// <summary>
	/// Offline play returns to machine selection. Online play either disconnects without loading a
	/// scene here, or reopens the room when hosting and loads room selection.
	/// </summary>
	void MoveToNextScene() {
		if (GameSceneData.Instance.isOfflineSinglePlayMode) {
			SceneManagerWrapper.LoadScene((int)SceneIndex.MachineSelect);
		}
		else
		{
			if (GlobalData.Instance.bNoStraightBattle ()) {
				NetworkService.Instance.Disconnect();
			} else {
				// ■ 現状、ゴール直後はルームに入りっぱなしだが念のため呼んでおく
				if (NetworkService.isConnect && NormerelNetwork.isHost && NormerelNetwork.inRoom) {
					NormerelNetwork.room.open = true;
				}
				SceneManagerWrapper.LoadScene((int)SceneIndex.RoomSelect);
			}
		}
	}

	/// <summary>
	/// Level 2 reads element 1. A level beyond the table gives 0, which GetGold treats as a request
	/// for the rank-based prize.
	/// </summary>
	int GetFirstPrize() {
		int _iPrize = 0;
		GameSceneData _GameSceneData = GameSceneData.Instance;
		int iLevel = GlobalData.Instance.SimplifiedGameLevel;
		if (iLevel <= _GameSceneData.goalFirstPrizeCoinSetting.Length) {
			_iPrize = _GameSceneData.goalFirstPrizeCoinSetting [iLevel - 1];
		}
		return _iPrize;
	}

	void ShowGameFlow() {
		GlobalData _GlobalData = GlobalData.Instance;
		// Levels above 4000 show no sequence.
		if (_GlobalData.iGameLevel > 4000) {
			return;
		}
		UIGameFlowController uiGameFlow = GameFlow.GetComponent<UIGameFlowController> ();
		int iRank = 2;
		int _iPrizeGold = 0;
		int _iCurrentGold = _GlobalData.iGold;
		// At level 4000 the level advances for any placing, and a single message is shown.
		if (_GlobalData.iGameLevel == 4000) {
			_iPrizeGold = GetGold(0, false);
			_GlobalData.AdvanceGameLevel();
			// プレイヤー号
			uiGameFlow.Level = _GlobalData.SimplifiedGameLevel;
			uiGameFlow.Rank = 1;
			uiGameFlow.Msg = 1;
			uiGameFlow.MsgEnd = 1;
		} else {
			if (playerBoolProperty.Value) {
				// プレイヤー号
				iRank = 1;
				// Only first place pays the level prize and advances the level.
				_iPrizeGold = GetGold(GetFirstPrize(), false);
				_GlobalData.AdvanceGameLevel();
			}
			else {
				_iPrizeGold = GetGold(0, false);
			}
			uiGameFlow.Level = _GlobalData.SimplifiedGameLevel;
			uiGameFlow.Rank = iRank;
			if (iRank == 1) {
				uiGameFlow.Msg = 1;
				uiGameFlow.SetMsgEnd();
			}
			else {
				// Other placings show one alternating hint: iHintNo 0 shows message 1, iHintNo 1
				// shows message 2, and then it wraps back to 0.
				int iMsg = 1 + _GlobalData.iHintNo;
				uiGameFlow.Msg = iMsg;
				uiGameFlow.MsgEnd = iMsg;
				if( ++_GlobalData.iHintNo >= 2 ) {
					_GlobalData.iHintNo = 0;
				}
			}
		}
		_GlobalData.SaveUserData ();
		// Each listener removes itself on its first run so handlers do not stack. The chain runs
		// sequence, then prize screen, then next scene, and skips the prize screen when its
		// component is missing.
		uiGameFlow.onEnd.AddListener(()=>{
			uiGameFlow.onEnd.RemoveAllListeners();
			GameFlow.SafeSetActive(false);
			UIWinningsController _uiWinningCtrl = PrizeWinning.GetComponent<UIWinningsController> ();
			if (_uiWinningCtrl != null) {
				_uiWinningCtrl.PrizeGold = _iPrizeGold;
				_uiWinningCtrl.CurrentGold = _iCurrentGold;
				_uiWinningCtrl.onEnd.AddListener(()=>{
					_uiWinningCtrl.onEnd.RemoveAllListeners();
					MoveToNextScene();
				});
				PrizeWinning.SafeSetActive(true);
			}
			else {
				MoveToNextScene();
			}
		});
		GameFlow.SafeSetActive(true);
	}

	/// <summary>
	/// Yes stops any playing music and shows an ad on the configured network; no pays half the
	/// prize at once.
	/// </summary>
	void ShowAds() {
		UIPopSelectWindowController uiPopCtrl = PopSelectWindow.GetComponent<UIPopSelectWindowController> ();
		uiPopCtrl.WindowType = UIPopSelectWindowView.eWindowType.Decorated;
		uiPopCtrl.Msg = LocalizedDataManager.GetText ("sys47");
		uiPopCtrl.onButtonYes = ()=>{
			// 「はい」広告を見る
			PopSelectWindow.SetActive(false);
			if( SoundManager.Instance.IsPlayingBGM() )
			{
				SoundManager.Instance.StopBGM();
			}
			switch (GlobalData.Instance.AdsType()) {
			case eAdsType.UnityAds:
				{
					ShowOptions options = new ShowOptions();
					options.resultCallback = OnEndShowAds_Unity;
					Advertisement.Show(options);
				}
				break;
			case eAdsType.Maio:
				context = SynchronizationContext.Current;
				// 表示に失敗したら次へ
				if (!MaioManager.Show(OnEndShowAds_Maio))
				{
					// If the Maio ad cannot be shown, the player moves on without the prize
					// screen.
					MoveToNextScene();
				}
				break;
			}
		};
		uiPopCtrl.onButtonNo = ()=>{
			// 「いいえ」次へ
			PopSelectWindow.SetActive(false);
			ShowWinning(true);
		};
		PopSelectWindow.SetActive (true);
	}

	/// <summary>
	/// Only a fully watched Unity ad pays the full prize; a skip or a failure moves on without one.
	/// </summary>
	void OnEndShowAds_Unity(ShowResult _Result)
	{
		switch (_Result) {
		case ShowResult.Finished: // 終了まで視聴した
			ShowWinning (false);
			break;
		case ShowResult.Skipped: // スキップされた
			MoveToNextScene ();
			break;
		case ShowResult.Failed: // 表示に失敗
			MoveToNextScene ();
			break;
		}
	}

	/// <summary>
	/// The result is not checked, so any ending pays the full prize. The work is posted to the
	/// captured context so that ShowWinning runs on the thread where the ad was requested.
	/// </summary>
	void OnEndShowAds_Maio(MaioManager.Result res)
	{
		System.Threading.ThreadPool.QueueUserWorkItem(_ =>
		{
			context.Post(__ =>
			{
				ShowWinning(false);
			}, null);
		});
	}

	/// <summary>
	/// Returns the 1-based place of the own player, or 0 when no entry is marked.
	/// </summary>
	int GetRank() {
		int iRank = 0;
		for (int roop = 0; roop < gameData.rankingModels.Count; roop++) {
			if (gameData.rankingModels [roop].isOwnPlayer) {
				iRank = roop + 1;
				break;
			}
		}
		return iRank;
	}

	#region ソロプレイ添削エラー表示
	/// <summary>
	/// Reads the solo or multi table at the own player's 0-based place. A place past the table end,
	/// or no own player, gives 0, and halving uses integer division, so 75 becomes 37.
	/// </summary>
	int GetPrize(bool i_bHalf = false)
	{
		int _iPrize = 0;
		int[] _iPrizeCoinSetting = null;
		if (gameData.isOfflineSinglePlayMode)
		{
			_iPrizeCoinSetting = gameData.goalPrizeCoinSetting_Solo;
		}
		else
		{
			_iPrizeCoinSetting = gameData.goalPrizeCoinSetting_Multi;
		}
		for (int roop = 0; roop < gameData.rankingModels.Count; roop++)
		{
			if (gameData.rankingModels [roop].isOwnPlayer)
			{
				if (roop < _iPrizeCoinSetting.Length)
				{
					_iPrize = _iPrizeCoinSetting [roop];
				}
				break;
			}
		}
		if (i_bHalf)
		{
			_iPrize /= 2;
		}
		return _iPrize;
	}

	/// <summary>
	/// Returns without showing anything when the popup component is missing.
	/// </summary>
	void ShowErrorWindow(string i_sErrMsg)
	{
		UIPopMsgWindowController _uiPopMsg = PopMsgWindow.GetComponent<UIPopMsgWindowController>();
		if (_uiPopMsg == null)
		{
			return;
		}
		_uiPopMsg.Msg = i_sErrMsg;
		_uiPopMsg.WindowWidth = 950;
		_uiPopMsg.onButtonClose = () =>
		{
			_uiPopMsg.gameObject.SetActive(false);
		};
		_uiPopMsg.gameObject.SetActive(true);
	}

	/// <summary>
	/// A prize of 0 means the rank-based prize is used. The new total goes to the server only when
	/// API calls are allowed, and an error popup covers both kinds of failure. The prize is
	/// returned whatever the server outcome.
	/// </summary>
	int GetGold(int i_iPrize = 0, bool i_bHalf = false)
	{
		int _iPrize = i_iPrize;
		if (_iPrize == 0)
		{
			_iPrize = GetPrize(i_bHalf);
		}
		int _iCurr = gameData.coinProperty.Value;
		int _iAfter = _iCurr + _iPrize;
		int _iRank = GetRank();
		GlobalData _GlobalData = GlobalData.Instance;

			// 賞金
		if (_GlobalData.bCanCallAPI)
		{
			AppServerManager.instance.UserMoneySet(_iAfter,
				(AppServer.BBMUserMoneySet model)=>
				{
				},
				(long resCode, string errMessage)=>
				{
					ShowErrorWindow(LocalizedDataManager.GetText("err8")
						+MySetting.NewLine
						+LocalizedDataManager.GetText("err7")
						);
				});
		}
		else
		{
			ShowErrorWindow(LocalizedDataManager.GetText("err2")
							+ MySetting.NewLine
							+ LocalizedDataManager.GetText("err7"));
		}
		_GlobalData.iGold += _iAfter;
		return _iPrize;
	}
	#endregion ソロプレイ添削エラー表示

	/// <summary>
	/// Gold is read before paying, so the prize screen can show the old amount next to the prize.
	/// </summary>
	void ShowWinning(bool i_bHalf = false) {
		int _iPrizeGold = 0;
		int _iCurrentGold = GlobalData.Instance.iGold;
		_iPrizeGold = GetGold(0, i_bHalf);
		GlobalData.Instance.SaveUserData();
		UIWinningsController _uiWinningCtrl = PrizeWinning.GetComponent<UIWinningsController> ();
		if (_uiWinningCtrl != null) {
			_uiWinningCtrl.PrizeGold = _iPrizeGold;
			_uiWinningCtrl.CurrentGold = _iCurrentGold;
			_uiWinningCtrl.onEnd.AddListener (() => {
				_uiWinningCtrl.onEnd.RemoveAllListeners ();
				MoveToNextScene ();
			});
			PrizeWinning.SafeSetActive (true);
		}
		else {
			MoveToNextScene();
		}
	}

	/// <summary>
	/// Closes open UI, then tries in order the story sequence (only when GameFlow is assigned), an
	/// ad offer, and finally the full prize.
	/// </summary>
	void OnButtonOkClicked()
	{
		UIHandler.PopAll();
		if (GameFlow!=null && CheckShowGameFlow ()) {
			ShowGameFlow ();
		} else if (CheckShowAds ()) {
			// 広告が見れるならば
			ShowAds ();
		} else {
			ShowWinning (false);
		}
	}
}

}
