/*
 * Runs the tutorial game scene as a per-frame state machine layered on GameSceneMain. Each Update
 * first calls ProcessTutorial, which checks the current eTutorialProgress step and, when that step
 * is met, advances it. The steps go from moving the player up, to an OK marker, to moving down, to
 * a second OK marker. The last step hands over to the game-flow UI, whose end callback opens the
 * picture tutorial. Skipping or finishing the picture tutorial then returns to scene 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using PelnoTia;
using UI;

public class GameSceneMain_Tutorial : GameSceneMain
{
    [SerializeField]
    UITutorialPartsController uiTutorialPartsCtrl;
	[SerializeField]
	UITutorialController uiTutorial;
	[SerializeField]
	GameObject goGameFlow;
    protected override void Awake()
    {
        CheckPrerequisite();
        // Set before base.Awake so the base class already sees the tutorial flag during its own
        // Awake.
        bTutorial = true;
        base.Awake();
    }

    private void CheckPrerequisite()
    {
    }
    // Use this for initialization
    protected override IEnumerator Start()
    {
        // The finger hint for moving up starts only after the base Start coroutine has finished.
        yield return StartCoroutine(base.Start());

        uiTutorialPartsCtrl.FingerMoveUp();
    }

    // Update is called once per frame
    protected override void Update()
    {
        // Tutorial progress is evaluated before the base update for the same frame.
        ProcessTutorial();
        base.Update();
    }

    void ProcessTutorial()
    {
        if (CheckTutorialDone())
        {
            ProgressTutorial();
        }

    }

    /// <summary>
    /// Returns true when the current step's goal is met. Initial and LastMessage never report done,
    /// so the machine stays in them until something else changes eTutorialProgress.
    /// </summary>
    bool CheckTutorialDone()
    {
        bool _bRet = false;

        switch (eTutorialProgress)
        {
            case eTutorial.Initial:
                break;
            case eTutorial.MoveUp:
                // ~Y座標35だったら次へ
                if (player.transform.position.y > 35.0f)
                {
                    _bRet = true;
                }
                break;
            case eTutorial.MoveUp_OK:
                // 少し待つ
                _bRet = !uiTutorialPartsCtrl.IsShowOK();
                break;
            case eTutorial.MoveDown:
                // Y座標15～だったら次へ
                if (player.transform.position.y < 15.0f)
                {
                    _bRet = true;
                }
                break;
            case eTutorial.MoveDown_OK:
                // 少し待つ
                _bRet = !uiTutorialPartsCtrl.IsShowOK();
                break;
            case eTutorial.LastMessage:
                break;
        }

        return _bRet;
    }


    /// <summary>
    /// Performs the transition out of the current step and sets the next one, so each step's
    /// actions run exactly once.
    /// </summary>
    void ProgressTutorial()
    {
        switch (eTutorialProgress)
        {
            case eTutorial.Initial:
                break;
            case eTutorial.MoveUp:
                uiTutorialPartsCtrl.FingerStop();
                // StartCoroutine runs ShowOK up to its first yield at once, so the marker is
                // already visible when MoveUp_OK is first checked and that step cannot end in the
                // same frame.
                StartCoroutine(ShowOK(eTutorial.MoveUp_OK));
                eTutorialProgress = eTutorial.MoveUp_OK;
                break;
            case eTutorial.MoveUp_OK:
                uiTutorialPartsCtrl.FingerMoveDown();
                eTutorialProgress = eTutorial.MoveDown;
                break;
            case eTutorial.MoveDown:
                StartCoroutine(ShowOK(eTutorial.MoveDown_OK));
                eTutorialProgress = eTutorial.MoveDown_OK;
                break;
            case eTutorial.MoveDown_OK:
                uiTutorialPartsCtrl.FingerStop();
                UIHandler.PopAll();
			    uiGameFlow.Type = eGameFlowType.Tutorial;
			    uiGameFlow.Level = 1;
			    uiGameFlow.Rank = 0;     
			    uiGameFlow.Msg = 11;  
			    uiGameFlow.MsgEnd = 13;
			    // Clearing the listeners first ensures OnEndTutorial is registered only once.
			    uiGameFlow.onEnd.RemoveAllListeners();
			    uiGameFlow.onEnd.AddListener(OnEndTutorial);
			    GameFlow.SafeSetActive(true);
                eTutorialProgress = eTutorial.LastMessage;
			    break;
			    
		}
	}

    IEnumerator ShowOK( eTutorial i_eNextTutotrial )
	{
        uiTutorialPartsCtrl.ShowOK(true);

        yield return new WaitForSeconds(2.5f);

		uiTutorialPartsCtrl.ShowOK(false);

	}

	/// <summary>
	/// ! チュートリアルを終了する  次にピクチャー表示を行う
	/// </summary>
	void OnEndTutorial()
	{
	    // Sound effects are muted and stopped before the picture tutorial is shown.
	    // OnSkipOrEndPictureShowTutorial unmutes them again.
	    GlobalData.Instance.bMuteSE = true;
	    SoundManager.Instance.StopAllSE();
		uiTutorial.onClickSkip.AddListener( OnSkipOrEndPictureShowTutorial );
		uiTutorial.onEndTutorial.AddListener( OnSkipOrEndPictureShowTutorial );
		goGameFlow.SetActive( false );
        uiTutorial.gameObject.SetActive( true );
	}

	/// <summary>
	/// ! チュートリアル ピクチャースキップ、またはチュートリアル終了
	/// </summary>
	void OnSkipOrEndPictureShowTutorial()
	{
	     // ゲームレベル1へ
         GlobalData _inGlobalData = GlobalData.Instance;
	     // Only a player still at level 0 is advanced and saved, so replaying the tutorial does
	     // not raise the level again.
	     if (_inGlobalData.iGameLevel == 0)
	     {
	         _inGlobalData.AdvanceGameLevel();
	         _inGlobalData.SaveUserData(SaveDataManager.eStoreMethod.PlayerPrefs);
             AppServerManager.instance.isLoggedIn = false;
	     }
	     GlobalData.Instance.bMuteSE = false;
		// !->タイトルへ
	    SceneManagerWrapper.LoadScene(1);
	}

	/// <summary>
	/// Detaches the handlers added in OnEndTutorial so that uiTutorial keeps no references to this
	/// destroyed scene.
	/// </summary>
	protected override void OnDestroy()
	{
		uiTutorial.onClickSkip.RemoveListener( OnSkipOrEndPictureShowTutorial );
		uiTutorial.onEndTutorial.RemoveListener( OnSkipOrEndPictureShowTutorial );
        base.OnDestroy();
	}
}
