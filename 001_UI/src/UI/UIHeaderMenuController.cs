/*
 * Runs the header bar. Show copies the player name and gold from GlobalData into reactive
 * properties and gives them, along with life and recovery time properties, to the view. The
 * ad-release button returns at once when an ad-free period is active and shows a message popup
 * when there is no ruby to spend. Otherwise it asks for confirmation and then spends one ruby
 * through the app server. On success the new expiry date and ruby counts are saved, the header and
 * any open ruby purchase window are redrawn, and an analytics event is sent.
 */
using System.Collections;
using AppServer;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.Analytics;
using UniRx;

namespace UI
{
public class UIHeaderMenuController : UIController<UIHeaderMenuView>
{
	public UIPopSelectWindowController uiPopSelectWindow;
	public UIPopMsgWindowController uiPopMsgWindow;
	UniRx.ReactiveProperty<string> playerNameProperty = new UniRx.ReactiveProperty<string> (string.Empty);
	UniRx.ReactiveProperty<int> moneyProperty = new UniRx.ReactiveProperty<int> (0);
	/// <summary>
	/// Life and recovery time keep these start values; nothing here updates them.
	/// </summary>
	UniRx.ReactiveProperty<int> lifeProperty = new UniRx.ReactiveProperty<int> (1);
	UniRx.ReactiveProperty<float> lifeRecoveryTimeProperty = new UniRx.ReactiveProperty<float> (900f);

	protected override IEnumerator Show ()
	{
		var globalData = GlobalData.Instance;
		playerNameProperty.Value = globalData.sPlayerName;
		moneyProperty.Value = globalData.iGold;
		view.Show (new UIHeaderMenuView.Model{
			playerNameProperty = playerNameProperty,
			moneyProperty = moneyProperty,
			lifeProperty = lifeProperty,
			onButtonPresentClicked = OnButtonPresentClicked,
			lifeRecoveryTimeProperty = lifeRecoveryTimeProperty,
			onButtonAdReleasedClicked = OnButtAdReleasedClicked
		});
		yield break;
	}

	/// <summary>
	/// Reruns Show, which reads GlobalData again and gives the view a new model.
	/// </summary>
	public void Redraw()
	{
		StartCoroutine (Show ());
	}

	void UpdateAdDateAndRubyNum() {
		Redraw ();
		//リフレッシュを呼び出してアイテム系の購入ウィンドウ更新
		UIBuyRubyController _uiRuby = FindObjectOfType<UIBuyRubyController> ();
		if( _uiRuby != null)
		{
			_uiRuby.Redraw ();
		}
		ProcAnalytics_AdUnlock();
	}

	void ProcAnalytics_AdUnlock()
	{
		Analytics.CustomEvent ( MySetting.UnityAnalyticsEventName_AdUnlock);
	}

	/// <summary>
	/// アドアンロック処理
	/// </summary>
	void ProcessAdUnlock()
	{
		GlobalData _GlobalData = GlobalData.Instance;

		// The error callback is empty, so a server error changes no data or display here.
		AppServerManager.instance.UserAdUnlock(
			p_UseRubyNum: 1,
			p_CompCallback: (AppServer.BBMUserAdUnlock model)=>{
				_GlobalData.sAdFreeExpireDateUTC = model.adunlock_date;
				_GlobalData.iRuby_Free = model.ruby_free_num;
				_GlobalData.iRuby_Paid = model.ruby_paid_num;
				_GlobalData.SaveUserData();
				UpdateAdDateAndRubyNum();
			}
			,
			p_ErrCallback: (long resCode, string errMessage)=>{
			});
	}
		
	void OnButtonPresentClicked()
	{
		UnityEngine.Debug.Log ("広告");
	}

	void OnButtAdReleasedClicked()
	{
		GlobalData _GlobalData = GlobalData.Instance;
		if (_GlobalData.IsAdFreeValid ())
		{
			// もう課金済み
			return;
		}
		// An iRuby value below 1 means there is no ruby to spend, so only a message is shown.
		if (_GlobalData.iRuby < 1)
		{
			uiPopMsgWindow.Msg = LocalizedDataManager.GetText ("sys54");
			uiPopMsgWindow.onButtonClose = ()=>{
				uiPopMsgWindow.gameObject.SetActive(false);
			};
			uiPopMsgWindow.gameObject.SetActive (true);
		}
		else {
			// ルビーを使う事ができる
			uiPopSelectWindow.Pattern = 1;
			uiPopSelectWindow.WindowType = UIPopSelectWindowView.eWindowType.Decorated;
			uiPopSelectWindow.onButtonYes = ()=>{
				uiPopSelectWindow.gameObject.SetActive(false);
				ProcessAdUnlock ();
			};
			uiPopSelectWindow.onButtonNo = ()=>{
				uiPopSelectWindow.gameObject.SetActive(false);
			};
			uiPopSelectWindow.gameObject.SetActive (true);
		}
	}

}

}
