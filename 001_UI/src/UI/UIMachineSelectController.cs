/*
 * Opens the machine select screen with a list of owned machines and three button handlers that do
 * nothing. Redraw reruns Show, so the list is rebuilt from the current ownership state.
 */
using System.Collections;
using System.Collections.Generic;

namespace UI
{
public class UIMachineSelectController : UIController<UIMachineSelectView>
{
	/// <summary>
	/// Passed to the view model unchanged.
	/// </summary>
	public UnityEngine.MonoBehaviour callback;

	public UIMachineSelectController()
	{

	}

	/// <summary>
	/// Walks eight machine types in a fixed order and keeps only those that are owned and have a
	/// parameter list, so the view's order follows this array.
	/// </summary>
	List<List<string>> MakeMachineList()
	{
		List<List<string>> _machineList = new List<List<string>>();

		eMachineType[] _type = { eMachineType.Mogu, eMachineType.RollerBattler, eMachineType.SingleDriller, eMachineType.TwinDrillStar,
								 eMachineType.KongBattler, eMachineType.Takoashi, eMachineType.ShellBall, eMachineType.WoodyWonder};
		foreach ( eMachineType type in _type )
		{
			if ( GlobalData.Instance.GetMachineState(type) == eShopItemState.Have )
			{
				List<string> _list = MySetting.GetMachineParam(type);
				if (_list == null)
					continue;
				_machineList.Add(_list);
			}

		}
		return _machineList;
	}

	protected override IEnumerator Show ()
	{
		view.Show(
			new UIMachineSelectView.Model {

				MachineList = MakeMachineList(),
				onButtonTabStageClicked = OnButtonTabStageClicked,
				onButtonStartClicked = OnButtonStartClicked,
				onButtonReturnClicked = OnButtonReturnClicked,
				callback = callback,

			}
		);

		yield break;
	}

	//表示に必要な処理
	public void Redraw()
	{
		StartCoroutine (Show ());
	}

	void OnButtonTabStageClicked()
	{

	}

	void OnButtonStartClicked()
	{

	}

	void OnButtonReturnClicked()
	{

	}

}

}
