/*
 * Opens the guest screen with decision, cancel and setup handlers, each of which only writes a log
 * label; OnGUI is empty.
 */
using System.Collections;
using UnityEngine;

namespace UI
{
public class UIGuestController : UIController<UIGuestView>
{
	protected override IEnumerator Show ()
	{
		view.Show(new UIGuestView.Model{
			onButtonDecisionClicked = OnButtonDecisionClicked,
			onButtonCancelClicked = OnButtonCancelClicked,
			onButtonSetupClicked = OnButtonSetupClicked
		});
		yield break;
	}

	void OnButtonDecisionClicked() {
		UnityEngine.Debug.Log ("決定");
	}
	void OnButtonCancelClicked() {
		UnityEngine.Debug.Log ("キャンセル");
	}
	void OnButtonSetupClicked() {
		UnityEngine.Debug.Log ("セットアップ");
	}

	void OnGUI()
	{

	}
}

}
