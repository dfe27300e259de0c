/*
 * Opens the name entry screen with three button handlers and a name property; cancel and setup
 * only log, and decision does nothing.
 */
using System.Collections;
using UnityEngine;

namespace UI
{
public class UICreateNameController : UIController<UICreateNameView>
{
	/// <summary>
	/// Starts with default placeholder text and keeps its value across Show calls.
	/// </summary>
	UniRx.ReactiveProperty<string> nameProperty = new UniRx.ReactiveProperty<string>("お名前");

	protected override IEnumerator Show ()
	{
		view.Show(new UICreateNameView.Model{
			onButtonCancelClicked = OnButtonCancelClicked,
			onButtonDecisionClicked = OnButtonDecisionClicked,
			onButtonSetupClicked = OnButtonSetupClicked,
			nameProperty = nameProperty,
		});
		yield break;
	}

	void OnButtonCancelClicked() {
		UnityEngine.Debug.Log ("キャンセル");
	}
	void OnButtonDecisionClicked() {
	}
	void OnButtonSetupClicked() {
		UnityEngine.Debug.Log ("セットアップ");
	}

	void OnGUI()
	{

	}
}

}
