/*
 * Drives the machine shop screen. MakeMachineList builds one string list per machine from
 * MySetting, writes each machine's ownership state into it and orders the lists by a fixed id
 * sequence. Show passes these lists, gold and the button handlers to the view. A purchase checks
 * the price locally and asks the server to deduct it. Only on success does it mark the machine
 * owned, save, redraw, notify the callback and log analytics.
 */
using System.Collections;
using UniRx;
using UnityEngine;

using AppServer;

namespace UI
{
	public class UIBuyMachineSelectController : UIController<UIBuyMachineSelectView>
	{
		public MonoBehaviour callback;

		private GlobalData globalData;

		System.Collections.Generic.List<System.Collections.Generic.List<string>> MakeMachineList()
		{
			var retval = new System.Collections.Generic.List<System.Collections.Generic.List<string>>();

			//一緒の番号で生成したのでこれで大丈夫:);
			var dicMachine = new System.Collections.Generic.Dictionary<eMachineType, System.Collections.Generic.List<string>>();
			// Nothing and MAX are skipped, and a machine whose parameters come back null is left
			// out of the dictionary.
			foreach (eMachineType eID in System.Enum.GetValues(typeof(eMachineType)))
			{
				if (eID == eMachineType.Nothing)
				{
					continue;
				}

				if (eID == eMachineType.MAX)
				{
					continue;
				}

				//マシンを取得
				System.Collections.Generic.List<string> _MachineList = MySetting.GetMachineParam(eID);
				if (_MachineList == null)
				{
					continue;
				}

				eShopItemState _eState = globalData.GetMachineState(eID);
				// Index 9 carries the state as text: Unlocked becomes "0", Have "1" and Locked
				// "2". Any other state keeps the value from MySetting. Each list must have at
				// least ten entries.
				switch (_eState)
				{
					case eShopItemState.Unlocked:
						_MachineList[9] = "0";
						break;
					case eShopItemState.Have:
						_MachineList[9] = "1";
						break;
					case eShopItemState.Locked:
						_MachineList[9] = "2";
						break;
					default:
						break;
				}


				dicMachine[eID] = _MachineList;
			}

			//布教の順番でリストを作る。
			var ids = new eMachineType[]
			{
				eMachineType.Mogu,
				eMachineType.SingleDriller,
				eMachineType.TwinDrillStar,

				eMachineType.Takoashi,
				eMachineType.RollerBattler,
				eMachineType.KongBattler,

				eMachineType.ShellBall,
				eMachineType.WoodyWonder,
			};

			// Each id in this array must have an entry in dicMachine. A listed machine whose
			// parameters were null makes the indexer throw KeyNotFoundException.
			foreach (var id in ids)
			{
				retval.Add(dicMachine[id]);
			}

			return retval;
		}


		private ReactiveProperty<int> moneyProperty = new ReactiveProperty<int>();

		protected override IEnumerator Show()
		{
			globalData = GlobalData.Instance;

			moneyProperty.Value = globalData.iGold;


			view.Show(new UIBuyMachineSelectView.Model
			{
				MachineList = MakeMachineList(),
				onButtonTabColorClicked = OnButtonTabColorClicked,
				onButtonTabMachineClicked = OnButtonTabMachineClicked,
				onButtonTabRubyClicked = OnButtonTabRubyClicked,
				onButtonDecisionClicked = OnButtonDecisionClicked,
				onButtonReturnClicked = OnButtonReturnClicked,
				moneyProperty = moneyProperty,
				callback = callback,
			});
			yield break;
		}

		public void Redraw()
		{
			StartCoroutine(Show());
		}

		private void ProceedBuyMachine(int i_iMachineID, int i_iPrice)
		{
			globalData.iGold -= i_iPrice;
			globalData.SetMachineState((eMachineType)i_iMachineID, eShopItemState.Have);

			//データの保存
			globalData.SaveUserData(SaveDataManager.eStoreMethod.PlayerPrefs);

			Redraw();
			if (callback != null)
			{
				callback.SendMessage("OnBuyMachine");
			}


			// Analytics runs last, after saving and redraw, and sends the machine id converted to
			// its enum name.
			ProcAnalytics_BuyMachine(i_iMachineID);
		}

		private void ProcAnalytics_BuyMachine(int i_iMachineID)
		{
			var _Params = new System.Collections.Generic.Dictionary<string, object>();

			_Params["machine"] = ((eMachineType)i_iMachineID).ToString();

			UnityEngine.Analytics.Analytics.CustomEvent(MySetting.UnityAnalyticsEventName_BuyMachine, _Params);
		}

		private void OnButtonTabColorClicked()
		{
		}
		private void OnButtonTabMachineClicked()
		{
		}

		private void OnButtonTabRubyClicked()
		{
		}

		private void OnButtonDecisionClicked(int i_iMachineID)
		{
			int _iPrice = MySetting.GetMachinePrice(i_iMachineID);
			// As in the colour shop, gold equal to the price is enough, and a server failure
			// leaves local state untouched.
			if (_iPrice > globalData.iGold)
			{
				return;
			}

			AppServerManager.instance.UserMoneySet(
				_iPrice * -1,
				(model) =>
				{
					ProceedBuyMachine(
						i_iMachineID,
						_iPrice
					);
				},
				(resCode, errMessage) =>
				{
				}
			);
		}

		private void OnButtonReturnClicked()
		{
		}
	}
}
