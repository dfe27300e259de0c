/*
 * Shows the login bonus window. The caller sets DayCount and Period, and Show waits one frame
 * before giving the view a fixed reward table with both properties. The exit button hands onClose
 * to MiscExtention.Call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace UI
{

public class UILoginBonusController : UIController<UILoginBonusView>
{
	public MonoBehaviour callback;
	UniRx.ReactiveProperty<int> loginBonusNumProperty = new UniRx.ReactiveProperty<int>(0);
	UniRx.ReactiveProperty<string> periodProperty = new UniRx.ReactiveProperty<string>();

	public int DayCount
	{
		get { return loginBonusNumProperty.Value; }
		set { loginBonusNumProperty.Value = value; }
	}
	public string Period
	{
		get { return periodProperty.Value; }
		// Dashes become slashes; for example, "a-b" becomes "a/b".
		set { periodProperty.Value = value.Replace ("-", "/"); }
	}

	/// <summary>
	/// The row index matches the day, with row 0 as an empty placeholder; days 1 to 5 each list the
	/// same coin reward.
	/// </summary>
	List<List<string>> loginBonusList = new List<List<string>> {
		new List<string>(){"0", string.Empty , string.Empty, string.Empty },
		new List<string>(){"1", "Coin" , "50", "Gold"},
		new List<string>(){"2", "Coin" , "50", "Gold"},
		new List<string>(){"3", "Coin" , "50", "Gold"},
		new List<string>(){"4", "Coin" , "50", "Gold"},
		new List<string>(){"5", "Coin" , "50", "Gold"}
	};

	protected override IEnumerator Show ()
	{
		yield return null;
		view.Show(new UILoginBonusView.Model{
			loginBonusList = loginBonusList,
			periodProperty = periodProperty,
			loginBonusNumProperty = loginBonusNumProperty,
			onButtonExitClicked = OnButtonExitClicked
		});
		yield break;
	}

	void OnButtonExitClicked()
	{
		UnityEngine.Debug.Log ("終了");
		MiscExtention.Call (onClose);
	}
	public System.Action onClose;
}

}
