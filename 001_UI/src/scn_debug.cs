/*
 * A debug overlay lets a tester pick a top-level command from one dropdown and, for some commands,
 * a sub-item from a second dropdown, then run it with the matching button. Start fills the main
 * dropdown from c_MenuItems and calls onDropdownChanged, which refills the sub dropdown from the
 * c_SubItems entry at the same position. Both exec handlers dispatch on the displayed caption text
 * rather than the selected index, so menu strings and case labels must match exactly. API tests
 * build request objects, send them with success and error callbacks, copy returned values into
 * BBCommon and write results to the on-screen log.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using AppServer;

/// <summary>
/// テスト起動
/// </summary>
public class scn_debug : MonoBehaviour
{
	// コンポーネント
	public RectTransform rootPanel;		// ルートパネル
	public Button onOffButton;      // ON/OFFボタン
	public Text titleText;		// タイトル
	public Dropdown dropdown;	// ドロップダウン
	public Button execButton;      // 実行ボタン
	public Dropdown subDropdown;	// サブドロップダウン
	public Button subDxecButton;      // サブ実行ボタン

	public RectTransform logPanael;		// LOGパネル
	public Text logText;		// ログテキスト


	/// <summary>
	/// Top-level commands in display order; each position must line up with the entry at the same
	/// position in c_SubItems, and the strings are matched verbatim by the case labels in
	/// onExecButtonPushed and onSubExecButtonPushed.
	/// </summary>
	static List<string> c_MenuItems = new List<string>{
		"API_TEST", "設定初期化", "Scene", "デバッグコマンド",
		"LOG開閉", "LOGクリア",
	};

	// メニュー　API_TEST
	static List<string> c_SubMenuItem_API_TEST = new List<string>{
		"Init", "Erase", "Reload", 
		"user_regist-post", "user_inheritance-get", "user_inheritance-post",
		"user-login", "user-get", "user-patch", "user-receiptcheck",
		"user-money-get", "user-money-set", "user-money-gold", 
		"user-adunlock","user-adunlock-get", "store-storelist-get",
		"common-infomation",
	};

	// メニュー　シーン
	static List<string> c_SubMenuItem_SCENE = new List<string>{
		"scn_boot", "scn_main", "scn_test",
	};

	/// <summary>
	/// Sub-menu lists indexed by main menu position, six entries for six commands; null means the
	/// command has no sub-items and the sub dropdown is left empty. For example, index 2, Scene,
	/// yields the three scene names.
	/// </summary>
	static List<List<string>> c_SubItems = new List<List<string>>(){
		c_SubMenuItem_API_TEST, null, c_SubMenuItem_SCENE, null, null, null,
	};

	// 引き継ぎユーザーID
	string m_InheritanceUserID = string.Empty;

	// 引き継ぎパスワード
	string m_InheritancePassword = string.Empty;

	/// <summary>
	/// ログウインドウ表示フラグ
	/// </summary>
	/// <value><c>true</c> if log window visible; otherwise, <c>false</c>.</value>
	bool m_bLogWindowVisible = false;
	/// <summary>
	/// Setting the property both records the flag and shows or hides the log panel, so toggling
	/// through it keeps the field and the panel in step.
	/// </summary>
	public bool logWindowVisible
	{
		set {
			m_bLogWindowVisible = value;
			logPanael.gameObject.SetActive (value);
		}
		get { return m_bLogWindowVisible; }
	}

	/// <summary>
	/// Log
	/// </summary>
	/// <param name="p_Message">P message.</param>
	public void Log(string p_Message)
	{
		Debug.Log(p_Message);
		// 追加する。
		logText.text += p_Message;
		// Each message ends with a newline, so entries pile up one per line until LOGクリア empties
		// the text.
		logText.text += "\n";
	}

	/// <summary>
	/// E the log.
	/// </summary>
	/// <param name="p_Message">P message.</param>
	public void LogError(string p_Message)
	{
		Debug.LogError(p_Message);
		// 追加する。
		logText.text += "<color=red>";
		logText.text += p_Message;
		logText.text += "</color>\n";
	}


	/// <summary>
	/// 開始
	/// </summary>
	void Start ()
	{
		// ドロップダウンを初期化。
		dropdown.options.Clear();
		foreach (var item in c_MenuItems) {
			dropdown.options.Add(new Dropdown.OptionData(item));
		}
		// The exec handlers read this caption rather than the index, so it must hold the first
		// item from the start.
		dropdown.captionText.text = c_MenuItems[0];
		dropdown.value = 0;
		// Called directly so the sub dropdown is filled for index 0, API_TEST, without waiting for
		// a change event.
		onDropdownChanged ();
		logWindowVisible = false;
		logText.text = string.Empty;

		// This toggles the root panel, so its state after Start is the opposite of how it was set
		// in the scene; a panel left active starts hidden with the button faded.
		onOnOffButtonPushed();
	}

	/// <summary>
	/// 定期処理
	/// </summary>
	void Update ()
	{
	}



	/// <summary>
	/// サブメニューの切り替え
	/// </summary>
	/// <param name="p_nIndex">P n index.</param>
	void changeSubMenu(int p_nIndex){

		subDropdown.options.Clear();
		subDropdown.captionText.text = string.Empty;
		// Direct indexing: p_nIndex must be in 0..5 to match the six lists, otherwise List
		// indexing throws ArgumentOutOfRangeException.
		var c_SubItem = c_SubItems[p_nIndex];
		if (null != c_SubItem) {
			foreach (var item in c_SubItem) {
				subDropdown.options.Add(new Dropdown.OptionData(item));
			}
			if (null != c_SubItem) { 
			subDropdown.captionText.text = c_SubItem [0];
			}
			subDropdown.value = 0;
		}
	}
		
	/// <summary>
	/// on / off のインタラクト
	/// </summary>
	public void onOnOffButtonPushed()
	{
		// Visibility is flipped relative to the panel's own activeSelf, so repeated presses
		// alternate between shown and hidden.
		var bActive = !rootPanel.gameObject.activeSelf;
		rootPanel.gameObject.SetActive (bActive);

		var color = onOffButton.colors;
		// When hidden, the button's normal color becomes white at 0.01 alpha, making it nearly
		// invisible while it stays in place to reopen the panel.
		color.normalColor = bActive ? Color.white : new Color(1,1,1,0.01f);
		onOffButton.colors = color;
		// 色変更
		var image = onOffButton.gameObject.GetComponent<Image> ();
		// The same color is copied to the Image so the button's own graphic also shows the faded
		// or full state.
		image.color = color.normalColor;
	}

	/// <summary>
	/// ドロップのメニューに変更があった
	/// </summary>
	public void onDropdownChanged()
	{
		int nSelected = dropdown.value;
		Debug.Log ("Selected = " + nSelected);

		changeSubMenu (nSelected);
	}

	/// <summary>
	/// 実行ボタンが押された
	/// </summary>
	public void onExecButtonPushed()
	{
		Debug.Log ("Exec");

		// Only commands without sub-items act here; API_TEST, Scene and デバッグコマンド match no case and
		// are handled by onSubExecButtonPushed instead.
		switch (dropdown.captionText.text) {
		case	"設定初期化":
			Config.ResetToDefault ();
			break;
		case	"LOG開閉":
			logWindowVisible = !logWindowVisible;
			break;
		case	"LOGクリア":
			logText.text = string.Empty;
			break;
		}
	}

	/// <summary>
	/// サブドロップメニューの切り替え
	/// </summary>
	public void onSubDropdownChanged()
	{
		int nSelected = subDropdown.value;
		Debug.Log ("SubSelected = " + nSelected);
	}

	/// <summary>
	/// サブ実行ボタンが押された
	/// </summary>
	public void onSubExecButtonPushed()
	{
		Debug.Log ("SubExec " + dropdown.captionText.text + " / " + subDropdown.captionText.text);
		// The sub caption is passed on as the item name, so each sub-item string must equal a case
		// label in the called method or be a loadable scene name.
		switch (dropdown.captionText.text) {
		case	"API_TEST":
			API_TEST_EXEC (subDropdown.captionText.text);
			break;
		case	"Scene":
			SCENE_EXEC (subDropdown.captionText.text);
			break;
		case	"デバッグコマンド":
			DEBUGCOMMAND_EXEC (subDropdown.captionText.text);
			break;
		}
	}

	/// <summary>
	/// デバッグ実行
	/// </summary>
	/// <param name="pItem"></param>
	private void DEBUGCOMMAND_EXEC(string pItem){
		// Fixed labels set AppServer.Config.isAtFirst to true or false; any other string,
		// including an empty caption, does nothing.
		switch (pItem) {
		case "初回起動フラグ・初回状態に":
			AppServer.Config.isAtFirst = true;
			break;
		case "初回起動フラグ・２回目状態":
			AppServer.Config.isAtFirst = false;
			break;
		}
	}

	/// <summary>
	/// API実行
	/// </summary>
	/// <param name="p_Item">P item.</param>
	private void API_TEST_EXEC(string p_Item){

		switch (p_Item) {
		case	"Init":
			BBCommon.Initialize (Config.appVersion, Config.userType, Config.appFaceTypeID);
			break;
		case	"Erase":
			BBCommon.Erase ();
			break;
		case	"Reload":
			break;
		case	"user_regist-post":
			BBNRegist req0 = new BBNRegist();
			req0.uuid = BBCommon.uuid;
			req0.preregist_id = BBCommon.preregist_id;
			// Post takes a success callback that receives the parsed model and an error callback
			// that receives a response code and message; the requests below follow the same
			// pattern with Get, Post or Patch.
			req0.Post(
				(BBMRegist model) => {
					// An empty access token is treated as failure even on the success path and
					// leaves BBCommon unchanged; the token itself is masked in the log.
					if(false == string.IsNullOrEmpty(model.access_token)) {
						BBCommon.access_token = model.access_token;
						BBCommon.user_id = model.user_id;
						Log("access_token = ********");
						if(false == string.IsNullOrEmpty(model.preregist_bonus)){
							Log("事前予約特典GET！: = " + model.preregist_bonus);
						}
					} else {
						Log("access_token = Empty");
					}
				
				},
				(resCode, errMessage) => {
					LogError("Regist Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user_inheritance-get":
			BBNUserInheritanceGenerate req1 = new BBNUserInheritanceGenerate ();
			req1.user_id = BBCommon.user_id;
			// The current user data goes up as JSON savedata alongside the user id.
			req1.savedata = GlobalData.Instance.GetUserDataJson ();
			req1.Post(
				(BBMUserInheritanceGenerate model) => {
					// 成功したら、リクエストに必要な情報を記憶しておく
					this.m_InheritanceUserID = BBCommon.user_id;
					// The returned password and the current user id are kept in this component so
					// user_inheritance-post can send them; run this item first, or that request
					// goes out with empty strings.
					this.m_InheritancePassword = model.password;
				
					Log ("user_inheritance compeleted : ********, " + model.limit_date);
				},
				(resCode, errMessage) => {
					LogError("user_inheritance-get Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user_inheritance-post":
			// ユーザー引き継ぎ
			var req2 = new BBNUserInheritance ();
			req2.uuid = BBCommon.uuid; // 現在のテストユーザーのUUIDを指定して、実行してみる
			req2.user_id = this.m_InheritanceUserID;
			req2.password = this.m_InheritancePassword;
			req2.Post(
				(BBMUserInheritance model) => {
					Log("user_inheritance compeleted : " + model);
					// 新しくログインしたシチュエーション
					if(false == string.IsNullOrEmpty(model.access_token)) {
						BBCommon.user_id = model.user_id;
						BBCommon.access_token = model.access_token;
						BBCommon.savedata = model.savedata;
					}
				},
				(resCode, errMessage) => {
					LogError("user_inheritance-get Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user-login":
			BBNUserLogin req3 = new BBNUserLogin();
			req3.preregist_id = BBCommon.preregist_id;
			req3.Patch(
				(BBMUserLogin model) => {
					// Currencies, save data and ad-unlock date are copied into BBCommon before any
					// bonus is logged; the login bonus line appears only when the gold bonus is
					// above zero.
					BBCommon.ruby_paid_num = model.ruby_paid_num;
					BBCommon.ruby_free_num = model.ruby_free_num;
					BBCommon.gold_num = model.gold_num;
					BBCommon.savedata = model.savedata;
					BBCommon.adunlock_date = model.adunlock_date;
					// ログインボーナス
					if(0 < model.login_bonus_gold_num)
					{
						Log(string.Format("連続ログインボーナスGET GoldNum=+{0}, DayCount={1}, From={2}, To={3}", 
							model.login_bonus_gold_num,
							model.login_bonus_day_count,
							model.login_bonus_base_date,
							model.login_bonus_end_date));
					}
					if(false == string.IsNullOrEmpty(model.preregist_bonus)){
						Log("事前予約特典GET！: = " + model.preregist_bonus);
					}

					Log("user-logint: = " + JsonConvert.SerializeObject(model));
				},
				(resCode, errMessage) => {
					LogError("user-login Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user-get":
			BBNUserGet req4 = new BBNUserGet();
			req4.Get(
				(BBMUserGet model) => {
				// Copies the same fields as user-login, but results go only to the Unity console
				// through Debug.Log, not to the on-screen log.
				BBCommon.ruby_paid_num = model.ruby_paid_num;
				BBCommon.ruby_free_num = model.ruby_free_num;
				BBCommon.gold_num = model.gold_num;
				BBCommon.savedata = model.savedata;
				BBCommon.adunlock_date = model.adunlock_date;

				Debug.Log("user-get: = " + JsonConvert.SerializeObject(model));
				},
				(resCode, errMessage) => {

				Debug.LogError("user-get Error " + resCode + ", " + errMessage);
				}	
			);
			break;

		case	"user-patch":
			// 現在の状態をセーブデータとして保存する
			var req6 = new BBNUserSet ();
			// Uploads the current GlobalData user state as JSON save data.
			req6.savedata = GlobalData.Instance.GetUserDataJson ();
			req6.Patch(
				(BBMUserSet model) => {
					Log("user-money-set: = " + JsonConvert.SerializeObject(model));
				},
				(resCode, errMessage) => {
					LogError("user-money-set Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user-receiptcheck":
			var req7 = new BBNReceiptCheck();
			// Sends an empty receipt string.
			req7.receipt = string.Empty;
			req7.Post(
				(BBMReceiptCheck model) => {
					Log("user-receiptcheck: = " + JsonConvert.SerializeObject(model));
				},
				(resCode, errMessage) => {
					LogError("user-receiptcheck Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user-money-get":
			BBNUserMoneyGet req8 = new BBNUserMoneyGet();
			req8.Get(
				(BBMUserMoneyGet model) => {
				BBCommon.gold_num = model.gold_num;
				BBCommon.ruby_paid_num = model.ruby_paid_num;
				BBCommon.ruby_free_num = model.ruby_free_num;

				Log("user-money-get: = " + JsonConvert.SerializeObject(model));
				},
				(resCode, errMessage) => {

				LogError("user-money-get Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user-money-set":
			var req9 = new BBNUserMoneySet();
			// Fixed test values: 100 gold, and zero paid and zero free ruby.
			req9.gold_num = 100 ;
			req9.ruby_paid_num = 0 ;
			req9.ruby_free_num = 0 ;
			req9.Patch(
				(BBMUserMoneySet model) => {
					BBCommon.gold_num = model.gold_num;
					BBCommon.ruby_paid_num = model.ruby_paid_num;
					BBCommon.ruby_free_num = model.ruby_free_num;
					Log("user-money-set: = " + JsonConvert.SerializeObject(model));
				},
				(resCode, errMessage) => {
					LogError("user-money-set Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user-money-gold":
			var req10 = new BBNUserMoneyGold();
			// Requests 1,000,000 gold for 1 ruby; the outcome comes back in model.result inside
			// the success callback rather than through the error callback.
			req10.gold_num = 1000000 ;
			req10.ruby_num = 1;
			req10.Post(
				(BBMUserMoneyGold model) => {
					// Result 200 applies the new balances, 910 logs that ruby is short, and any
					// other result logs nothing.
					if(200 == model.result)
					{
						BBCommon.gold_num = model.gold_num;
						BBCommon.ruby_paid_num = model.ruby_paid_num;
						BBCommon.ruby_free_num = model.ruby_free_num;
						Log("user-money-gold: = " + JsonConvert.SerializeObject(model));
					}
					if(910 == model.result)
					{
						Log("user-money-gold: = ルビーが足りません");
					}
				},
				(resCode, errMessage) => {
					LogError("user-money-gold Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user-adunlock":
			var req11 = new BBNUserAdUnlock();
			req11.use_ruby_num = 1 ;
			req11.Patch(
				(BBMUserAdUnlock model) => {
					// Unlike user-money-gold, the unlock date and balances are copied before
					// result is checked, so a 910 or other result still writes whatever the model
					// holds into BBCommon.
					BBCommon.adunlock_date = model.adunlock_date;
					BBCommon.ruby_paid_num = model.ruby_paid_num;
					BBCommon.ruby_free_num = model.ruby_free_num;
					Log("user-adunlock: = " + JsonConvert.SerializeObject(model));
					// エラー
					if(910 == model.result)
					{
						Log("ルビーが足りません");
					}
					// Any result other than 200 or 910 is reported with a generic error line.
					if(200 != model.result && 910 != model.result)
					{
						Log("エラー");
					}
				},
				(resCode, errMessage) => {
					LogError("user-adunlock Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"user-adunlock-get":
			var req12 = new BBNUserAdUnlockGet();
			req12.Get(
				(BBMUserAdUnlockGet model) => {
					BBCommon.adunlock_date = model.adunlock_date;
					Log("user-adunlock-get: = " + JsonConvert.SerializeObject(model));
				},
				(resCode, errMessage) => {
					LogError("user-adunlock-get Error " + resCode + ", " + errMessage);
				}	
			);
			break;

		case	"store-storelist-get":
			var req13 = new BBNStoreList ();
			req13.Get(
				(BBMStoreList model) => {
					Log("store-storelist-get: = " + JsonConvert.SerializeObject(model));
				},
				(resCode, errMessage) => {
					LogError("ustore-storelist-get Error " + resCode + ", " + errMessage);
				}	
			);
			break;
		case	"common-infomation":
			var req14 = new BBNInfomationGet ();
			req14.Get(
				(BBMInfomationGet model) => {
					// Goes to the Unity console only, not to the on-screen log.
					Debug.Log("infomation: = " + JsonConvert.SerializeObject(model));
				},
				(resCode, errMessage) => {
					Debug.LogError("infomation Error " + resCode + ", " + errMessage);
				}	
			);

			break;
		}
	}

	/// <summary>
	/// シーン遷移
	/// </summary>
	/// <param name="p_Item"></param>
	private void SCENE_EXEC(string p_Item){
		// p_Item is a name from c_SubMenuItem_SCENE; Unity loads it only if that scene is in the
		// build settings, and the default single mode replaces the currently loaded scenes.
		SceneManager.LoadScene (p_Item);
	}
}
