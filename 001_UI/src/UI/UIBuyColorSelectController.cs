/*
 * Drives the colour shop screen. Show copies gold and the current machine type from GlobalData
 * into reactive properties and hands them to the view with the colour list and button handlers. A
 * decision click checks the price locally and asks the server to deduct it. Only on success does
 * it update local gold and colour state, save and redraw.
 */
using System.Collections;
using UniRx;
using UnityEngine;

using AppServer;

namespace UI
{
	public class UIBuyColorSelectController : UIController<UIBuyColorSelectView>
	{
		public MonoBehaviour callback;

		private GlobalData globalData;

		private ReactiveProperty<int> machineIdProperty = new ReactiveProperty<int>();
		private ReactiveProperty<int> moneyProperty = new ReactiveProperty<int>();

		protected override IEnumerator Show()
		{
			globalData = GlobalData.Instance;

			moneyProperty.Value = globalData.iGold;
			machineIdProperty.Value = globalData.iMachineType;


			view.Show(new UIBuyColorSelectView.Model
			{
				machineIdProperty = machineIdProperty,
				moneyProperty = moneyProperty,

				colorList = globalData.MakeColorList(),
				onButtonTabColorClicked = OnButtonTabColorClicked,
				onButtonTabMachineClicked = OnButtonTabMachineClicked,
				onButtonTabRubyClicked = OnButtonTabRubyClicked,
				onButtonDecisionClicked = OnButtonDecisionClicked,
				onButtonReturnClicked = OnButtonReturnClicked,
				callback = callback,
			});
			yield break;
		}

		public void Redraw()
		{
			// Runs Show again, which rereads GlobalData and rebuilds the view model.
			StartCoroutine(Show());
		}

		private void ProceedBuyColor(int i_iMachineID, int i_iColorID, int i_iPrice)
		{
			globalData.iGold -= i_iPrice;
			globalData.SetColorState
			(
				i_iMachineID,
				i_iColorID,
				eShopItemState.Have
			);

			//データの保存
			globalData.SaveUserData(SaveDataManager.eStoreMethod.PlayerPrefs);

			Redraw();
			if (callback != null)
			{
				// Other objects learn of the purchase through an OnBuyColor message sent to the
				// callback object.
				callback.SendMessage("OnBuyColor");
			}
		}

		private void ProcAnalytics_BuyColor(int i_iMachineID, int i_iColorID)
		{
			var _Params = new System.Collections.Generic.Dictionary<string, object>();

			_Params["machine"] = ((eMachineType)i_iMachineID).ToString();
			_Params["color"] = i_iColorID;

			UnityEngine.Analytics.Analytics.CustomEvent(MySetting.UnityAnalyticsEventName_BuyColor, _Params);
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

		private void OnButtonDecisionClicked(int i_iMachineID, int i_iColorID)
		{
			int _iPrice = MySetting.GetColorPrice(i_iMachineID, i_iColorID);
			// Gold equal to the price is enough: a price of 300 with 300 gold proceeds, while 301
			// returns.
			if (_iPrice > globalData.iGold)
			{
				return;
			}

			// The server receives the negated price. The failure callback does nothing, so local
			// gold and colour state stay unchanged.
			AppServerManager.instance.UserMoneySet(
				_iPrice * -1,
				(model) =>
				{
					ProceedBuyColor(
						i_iMachineID,
						i_iColorID,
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
