/*
 * Opens the room list screen. Show appends eight fixed room names to roomList and hands that list
 * to the view along with three handlers that only log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UI
{
public class UIGuestListController : UIController<UIGuestListView>
{
	public List<string> roomList = new List<string> ();

	protected override IEnumerator Show ()
	{
		roomList.Add("ルーム１");
		roomList.Add("ルーム２");
		roomList.Add("ルーム３");
		roomList.Add("ルーム４");
		roomList.Add("ルーム５");
		roomList.Add("ルーム６");
		roomList.Add("ルーム７");
		roomList.Add("ルーム８");

		// The view receives the list object itself, not a copy.
		view.Show(new UIGuestListView.Model{
			roomList = roomList,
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
