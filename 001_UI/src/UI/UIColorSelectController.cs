/*
 * Opens the color select screen. Show copies the current gold and machine type from the GlobalData
 * singleton into reactive properties. It builds a view model from them, the machine list, a color
 * list made by GlobalData and five button handlers, and hands that model to the view. Each handler
 * only writes a log label, so no choice made on this screen is written back from here.
 */
using System.Collections;
using System.Collections.Generic;

namespace UI
{
public class UIColorSelectController : UIController<UIColorSelectView>
{
	/// <summary>
	/// Passed through to the view model unchanged; this controller never calls it itself.
	/// </summary>
	public UnityEngine.MonoBehaviour callback;

	GlobalData globalData;
	UniRx.ReactiveProperty<int> machineIdProperty = new UniRx.ReactiveProperty<int> ();
	UniRx.ReactiveProperty<int> moneyProperty = new UniRx.ReactiveProperty<int>();

	protected override IEnumerator Show ()
	{
		globalData = GlobalData.Instance;
		moneyProperty.Value = globalData.iGold;
		machineIdProperty.Value = globalData.iMachineType;
		view.Show (
			new UIColorSelectView.Model {
				machineIdProperty = machineIdProperty,
				moneyProperty = moneyProperty,
				machineList = MySetting.MachineParamList,
				colorList = globalData.MakeColorList(),
				onButtonTabColorClicked = OnButtonTabColorClicked,
				onButtonTabMachineClicked = OnButtonTabMachineClicked,
				onButtonTabStageClicked = OnButtonTabStageClicked,
				onButtonStartClicked = OnButtonStartClicked,
				onButtonReturnClicked = OnButtonReturnClicked,
				callback = callback,
			}
		);
		yield break;
	}

	void OnButtonTabColorClicked()
	{
		UnityEngine.Debug.Log ("カラー");
	}

	void OnButtonTabMachineClicked()
	{
		UnityEngine.Debug.Log ("マシン");
	}

	void OnButtonTabStageClicked()
	{
		UnityEngine.Debug.Log ("ステージ");
	}

	void OnButtonStartClicked()
	{
		UnityEngine.Debug.Log ("スタート");
	}

	void OnButtonReturnClicked()
	{
		UnityEngine.Debug.Log ("戻る");
	}

}

}
