/*
 * Runs the options screen. It loads saved user and option data into the sound, vibration, axis,
 * name and language widgets, fades the screen in, and waits for the back button. It then writes
 * the widget values back, saves them and fades out to the next scene. The shared fields
 * currentState and currentAlpha link the button handlers to the TitleSequene coroutine. Other
 * handlers switch the menu, tutorial and support panels. They also open external pages and fetch
 * the user ID or an inheritance code from the app server before showing them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using PelnoTia;
using UI;

public class OptionSceneMain : PelnoTia.MonoBehaviour
{
    /// <summary>
    /// Wait keeps TitleSequene idling. OnTouch_BackToMain switches it to FadeOut to leave the
    /// scene.
    /// </summary>
    enum State
    {
        Init,
        FadeIn,
        Wait,
        FadeOut,
    };

    [SerializeField]
    Image FadeImage;

    [SerializeField]
    GroundManager groundManager;

    [SerializeField]
    GameObject m_MenuGo;

    [SerializeField]
    GameObject m_TutorialGo;

    [SerializeField]
    GameObject m_SupportGo;

    [SerializeField]
    UIPopCodeController uiPopCode;

    [SerializeField]
    UITutorialController uiTutorial;

    public UIScrollBar m_sliderMusicVolume;
    public UIScrollBar m_sliderSEVolume;

    public UIToggle m_toggleMusicMute;
    public UIToggle m_toggleSEMute;
    public UIToggle m_toggleUseVibration;
    public UIToggle m_toggleInvertUIXAxis;
    public UIToggle m_toggleInvertMoveYAxis;

    public UILabel m_LPlayerName;
    public UILabel labelRubyNum;

    public UIInput inputSupportUserID;

    public UIPopupList m_popupLanguage;

    State currentState;
    GlobalData globalData;
    /// <summary>
    /// Starts fully opaque so the opening fade goes from 1 to 0. Both fade coroutines share it, so
    /// each continues from whatever value the last fade or a button left.
    /// </summary>
    float currentAlpha = 1.0f;
    /// <summary>
    /// Build index of the scene loaded after the closing fade.
    /// </summary>
    int nextScene = 1;

    // Use this for initialization
    void Start()
    {
        // Cached first because every later step reads or writes through globalData. Data is loaded
        // before UpdateValues so the widgets show the stored values.
        globalData = GlobalData.Instance;
        
        CheckPrerequisite();

        LoadValues();

        UpdateValues();

        SetupUICallback();

        StartCoroutine(TitleSequene());
    }

    void SetupUICallback()
    {
        // Skipping or finishing the tutorial both lead back to the menu.
        uiTutorial.onClickSkip.AddListener(OnSkipOrEndTutorial);
        uiTutorial.onEndTutorial.AddListener(OnSkipOrEndTutorial);
    }

    public void OnSkipOrEndTutorial()
    {
        m_MenuGo.SetActive(true);
        m_TutorialGo.SetActive(false);
        m_SupportGo.SetActive(false);
    }

    private void CheckPrerequisite()
    {
    }

    /// <summary>
    /// Copies GlobalData into the widgets. SetValues is the reverse direction.
    /// </summary>
    void UpdateValues()
    {
        m_sliderMusicVolume.value = globalData.fVolBGM;
        m_sliderSEVolume.value = globalData.fVolSE;
        m_toggleMusicMute.value = globalData.bMuteBGM;
        m_toggleSEMute.value = globalData.bMuteSE;
        m_toggleUseVibration.value = globalData.bUseVibration;
        m_toggleInvertUIXAxis.value = globalData.bInvertUIXAxis;
        m_toggleInvertMoveYAxis.value = globalData.bInvertMoveYAxis;
        m_LPlayerName.text = globalData.sPlayerName;

        // Capped at 99 and zero-padded to two digits, so 7 shows as "x07" and 150 as "x99",
        // followed by the localized text for "sys20".
        int _valRuby = Mathf.Min(GlobalData.Instance.iRuby, 99);
        string sRuby = string.Format("x{0:00}{1}", _valRuby, LocalizedDataManager.GetText("sys20"));
        labelRubyNum.text = sRuby;


        UpdateLanguage();
    }
    /// <summary>
    /// Only OnTouch_BackToMain calls this, so widget changes reach GlobalData only when the screen
    /// is left. The language setting is the exception, because its handler also writes it.
    /// </summary>
    void SetValues()
    {
        globalData.fVolBGM = m_sliderMusicVolume.value;
        globalData.fVolSE = m_sliderSEVolume.value;
        globalData.bMuteBGM = m_toggleMusicMute.value;
        globalData.bMuteSE = m_toggleSEMute.value;
        globalData.bUseVibration = m_toggleUseVibration.value;
        globalData.bInvertUIXAxis = m_toggleInvertUIXAxis.value;
        globalData.bInvertMoveYAxis = m_toggleInvertMoveYAxis.value;
        globalData.sPlayerName = m_LPlayerName.text;
        SetLanguage();
    }

    void UpdateLanguage()
    {
        string _sLanguage = "English";
        // Any stored language other than Japanese is shown as English.
        switch ((SystemLanguage)globalData.iLanguage)
        {
            case SystemLanguage.Japanese:
                _sLanguage = "Japanese";
                break;
            default:
                _sLanguage = "English";
                break;
        }
        m_popupLanguage.value = _sLanguage;

    }

    void SetLanguage()
    {          
        
        string _sLanguage = m_popupLanguage.value;
        SystemLanguage _eLanguage = SystemLanguage.English;
        // Any popup value other than "Japanese" is stored as English.
        switch (_sLanguage)
        {
            case "Japanese":
                _eLanguage = SystemLanguage.Japanese;
                break;
            case "English":
            default:
                _eLanguage = SystemLanguage.English;
                break;
        }
        globalData.iLanguage = (int)_eLanguage;
    }

    void LoadValues()
    {
        globalData.LoadUserData(SaveDataManager.eStoreMethod.PlayerPrefs);
        globalData.LoadOptionData(SaveDataManager.eStoreMethod.PlayerPrefs);
    }

    void SaveValues()
    {
        globalData.SaveUserData(SaveDataManager.eStoreMethod.PlayerPrefs);
        globalData.SaveOptionData(SaveDataManager.eStoreMethod.PlayerPrefs);
    }

    void ShowGround()
    {
        groundManager.Switch(globalData.currentBGGround);
    }

    /// <summary>
    /// Shows the saved background, then runs FadeOut, which takes the overlay from opaque to
    /// transparent. It then waits in the Wait state and runs FadeIn back to opaque before loading
    /// nextScene.
    /// </summary>
    IEnumerator TitleSequene()
    {
        ShowGround();
  
        currentState = State.FadeIn;
        yield return StartCoroutine(FadeOut(FadeImage));
        currentState = State.Wait;
        // Checked once per frame until OnTouch_BackToMain changes the state.
        while (currentState == State.Wait)
        {
            yield return null;
        }
        yield return StartCoroutine(FadeIn(FadeImage));
        SceneManagerWrapper.LoadScene(nextScene);
    }

    void SetBGAlpha(Image inImage, float inAlpha)
    {
        // Only alpha changes, so the overlay keeps its colour.
        inImage.color = new Color(inImage.color.r, inImage.color.g, inImage.color.b, inAlpha);
    }

    /// <summary>
    /// Raises alpha by 1 per second, so a full fade from 0 takes about one second. The loop is
    /// skipped if alpha is already 1.
    /// </summary>
    IEnumerator FadeIn(Image inImage)
    {
        while (currentAlpha < 1.0f)
        {
            SetBGAlpha(inImage, currentAlpha);
            currentAlpha = Mathf.Min(currentAlpha + 1.0f * Time.deltaTime, 1.0f);
            yield return null;
        }
        SetBGAlpha(inImage, 1.0f);
    }

    /// <summary>
    /// Lowers alpha by 1 per second down to 0. The loop exits as soon as currentAlpha is 0, which
    /// lets a button end it early.
    /// </summary>
    IEnumerator FadeOut(Image inImage)
    {
        while (currentAlpha > 0.0f)
        {
            SetBGAlpha(inImage, currentAlpha);
            currentAlpha = Mathf.Max(currentAlpha - 1.0f * Time.deltaTime, 0.0f);
            yield return null;
        }
        SetBGAlpha(inImage, 0.0f);
    }

    /// <summary>
    /// First waits for registration or login to complete, then requests an inheritance code for the
    /// current user data. It polls the flags set by the callbacks every API_WAIT_SEC seconds.
    /// </summary>
    IEnumerator APIGetInheritCode()
    {
        // API id取得
        bool _bLoggedIn = false;
        StartCoroutine(AppServerManager.instance.UserRegistOrLogin(
            _ret =>
            {
                _bLoggedIn = true;
            }));
        while( _bLoggedIn == false )
        {
            yield return new WaitForSeconds( AppServerManager.API_WAIT_SEC );
        }

        bool _bAPIReqDone = false;
        bool _bAPIReqErr = false;

        string _sCode = null;
        string _sLimitDate = null;
        AppServerManager.instance.UserInheritanceGenerate( GlobalData.Instance.GetUserDataJson(), 
            ( model ) => {
                _sCode = model.password;
                _sLimitDate = model.limit_date;
                _bAPIReqDone = true;

            },
            (resCode, errMessage) =>
            {
                _bAPIReqDone = true;
                _bAPIReqErr = true;
            });

        while (_bAPIReqDone == false)
        {
            yield return new WaitForSeconds(AppServerManager.API_WAIT_SEC);
        }

        // An error callback, or a response missing either the code or its limit date, ends the
        // coroutine without showing the popup.
        if (_bAPIReqErr || string.IsNullOrEmpty(_sCode) || string.IsNullOrEmpty(_sLimitDate))
        {
            yield break;
        }
        // ポップアップを表示
        uiPopCode.PanelType = 0;
        uiPopCode.UserID = AppServer.BBCommon.user_id;
        uiPopCode.InheritCode = _sCode;
        uiPopCode.LimitDate = _sLimitDate;
        uiPopCode.ErrorMsg = null;

        // The OK button only hides the popup.
        uiPopCode.onButtonOK = () =>
        {
            uiPopCode.gameObject.SetActive(false);
        };
        uiPopCode.gameObject.SetActive(true);

    }
    /// <summary>
    /// Unmuting restarts the home BGM, looped, only if nothing is already playing.
    /// </summary>
    public void OnToggle_MuteBGM()
    {
        SoundManager.Instance.MuteBGM = m_toggleMusicMute.value;
        if (m_toggleMusicMute.value)
        {
            SoundManager.Instance.StopBGM();
        }
        else
        {
            if (!SoundManager.Instance.IsPlayingBGM())
            {
                SoundManager.Instance.PlayBGM(eBGM.ID001_Home, true);
            }
        }
    }

    public void OnValueChange_BGMVol()
    {
        SoundManager.Instance.VolBGM = m_sliderMusicVolume.value;
    }
    /// <summary>
    /// Opens the external service manual page.
    /// </summary>
    public void OnTouch_Manual()
    {
        Application.OpenURL("http://studio.example/mogmog/service.html");
    }

    /// <summary>
    /// Opens the external privacy policy page.
    /// </summary>
    public void OnTouch_PrivacyPolicy()
    {
        Application.OpenURL("http://studio.example/privacy.html");
    }

    public void OnTouch_Tutorial()
    {
        m_MenuGo.SetActive(false);
        m_TutorialGo.SetActive(true);
    }

    public void OnTouch_Support()
    {
        StartCoroutine(OpenSupportInfo());
    }

    /// <summary>
    /// Logs in first so that the user ID is available. The ID is then set as the default, current
    /// and saved value of the input field before the support panel opens.
    /// </summary>
    IEnumerator OpenSupportInfo()
    {
        // API id取得
        bool _bLoggedIn = false;
        StartCoroutine(AppServerManager.instance.UserRegistOrLogin(
            _ret =>
            {
                _bLoggedIn = true;
            }));
        while (_bLoggedIn == false)
        {
            yield return new WaitForSeconds(AppServerManager.API_WAIT_SEC);
        }
        string _sUserID = AppServer.BBCommon.user_id;

        inputSupportUserID.defaultText = _sUserID;
        inputSupportUserID.value = _sUserID;
        inputSupportUserID.savedAs = _sUserID;

        m_SupportGo.SetActive(true);
    }

    public void OnTouch_Support_OK()
    {
        // Opens the external support contact page.
        Application.OpenURL("https://support.studio.example/contact/");
    }
    public void OnTouch_Support_Cancel()
    {
        m_SupportGo.SetActive(false);
    }

    /// <summary>
    /// During the opening fade, setting alpha to 0 ends the FadeOut loop on its next check, so
    /// TitleSequene goes on into Wait. In any other state the settings are written and saved, and
    /// the FadeOut state breaks the wait loop, which starts the closing fade.
    /// </summary>
    public void OnTouch_BackToMain()
    {
        if (currentState == State.FadeIn)
        {
            currentAlpha = 0;   // 戻って来たところにonclickが来てFadeInが終わらないため
        }
        else
        {
            SetValues();
            SaveValues();
            currentState = State.FadeOut;
            nextScene = 1;
        }
    }
    public void OnTouch_GetInheritCode()
    {
        StartCoroutine(APIGetInheritCode());
    }


    public void OnValueChange_Language()
    {
        // Writes the language choice to GlobalData at once, without waiting for the back button.
        SetLanguage();
    }

}
