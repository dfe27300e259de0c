/*
 * Opens the host room creation screen by giving the view a model with five button handlers and a
 * room name property; every handler only writes a log label.
 */
using System.Collections;
using UnityEngine;

namespace UI
{
public class UICreateHostController : UIController<UICreateHostView>
{
	/// <summary>
	/// Starts as an empty string; the same instance is handed to the view on each Show, so its
	/// value carries over when the screen is opened again.
	/// </summary>
	UniRx.ReactiveProperty<string> roomNameProperty = new UniRx.ReactiveProperty<string>(string.Empty);

	protected override IEnumerator Show ()
	{
		view.Show(new UICreateHostView.Model{
			onButtonCancelClicked = OnButtonCancelClicked,
			onButtonDecisionClicked = OnButtonDecisionClicked,
			onButtonRoomCreateClicked = OnButtonRoomCreateClicked,
			onButtonPasswdClicked = OnButtonPasswwdClicked,
			onButtonSetupClicked = OnButtonSetupClicked,
			roomNameProperty = roomNameProperty,
		});
		yield break;
	}
		
	void OnButtonCancelClicked() {
		UnityEngine.Debug.Log ("キャンセル");
	}
	void OnButtonDecisionClicked() {
		UnityEngine.Debug.Log ("決定");
	}
	void OnButtonRoomCreateClicked() {
		UnityEngine.Debug.Log ("ルーム作成");
	}
	void OnButtonPasswwdClicked() {
		UnityEngine.Debug.Log ("合言葉");
	}
	void OnButtonSetupClicked() {
		UnityEngine.Debug.Log ("セットアップ");
	}

	void OnGUI()
	{
	}
}

}
