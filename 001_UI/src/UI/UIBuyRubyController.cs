/*
 * Drives the ruby shop screen, which either buys a ruby pack through in-app purchase or trades
 * rubies for gold through the server. Show waits for IAP initialization to report success or
 * failure before showing the view, and passes the products, or null after a failure.
 * selectNowProperty picks the mode, 0 for rubies and 1 for coins, while getRubyBuyProperty holds
 * the pack size. The decision button dispatches on that mode.
 */
using System.Collections;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;

using AppServer;

namespace UI
{
	public class UIBuyRubyController : UIController<UIBuyRubyView>
	{
		public UnityEvent onBuyGold;

		private ReactiveProperty<int> getRubyNowProperty = new ReactiveProperty<int>(0);
		/// <summary>
		/// Remembers the last chosen pack size so that returning from the coin tab restores it. For
		/// example, choose 4, then press coin (size becomes 0 and tempRubys stays 4), then press
		/// ruby, and the size is 4 again.
		/// </summary>
		int tempRubys = 1;
		private ReactiveProperty<int> selectNowProperty = new ReactiveProperty<int>(0);
		private ReactiveProperty<int> getRubyBuyProperty = new ReactiveProperty<int>(1);

		PurchaserIAP purchaserIAP = new PurchaserIAP();

		protected override IEnumerator Show()
		{
			bool _bIAPInitDone = false;
			bool _bIAPInitErr = false;
			Product[] _IAPProducts = null;

			purchaserIAP.Initialize
			(
				(products) =>
				{
					_IAPProducts = products;
					_bIAPInitDone = true;
				},
				(err) =>
				{
					_bIAPInitDone = true;
					_bIAPInitErr = true;
				}
			);

			// Polls once per frame. Both callbacks set the done flag, so an initialization error
			// still lets the screen show.
			while (!_bIAPInitDone)
			{
				yield return null;
			}


			getRubyNowProperty.Value = GlobalData.Instance.iRuby;
			view.Show(new UIBuyRubyView.Model
			{
				getRubyNowProperty = getRubyNowProperty,
				getRubyBuyProperty = getRubyBuyProperty,
				selectNowProperty = selectNowProperty,

				onButtonTabColorClicked = OnButtonTabColorClicked,
				onButtonTabMachineClicked = OnButtonTabMachineClicked,
				onButtonTabRubyClicked = OnButtonTabRubyClicked,
				onButtonDecisionClicked = OnButtonDecisionClicked,
				onButtonReturnClicked = OnButtonReturnClicked,
				onButtonRubyClicked = OnButtonRubyClicked,
				onButtonCoinClicked = OnButtonCoinClicked,
				onToggleRuby_1 = OnButtonRubyClicked_1,
				onToggleRuby_4 = OnButtonRubyClicked_4,
				onToggleRuby_9 = OnButtonRubyClicked_9,

				IAPProducts = _IAPProducts,
			});

			yield break;
		}

		public void Redraw()
		{
			StartCoroutine(Show());
		}

		void ProcessBuyRuby()
		{
			// The screen is locked before the purchase starts. It is unlocked in the success
			// callback, in the error callback, or right after the call if BuyProductID does not
			// report Success.
			GlobalData _GlobalData = GlobalData.Instance;

			//ロック
			Lock();

			//チャージプロセス。
			var _Status = purchaserIAP.BuyProductID("jp.co.priridex.mmgg.ruby.00" + getRubyBuyProperty.Value,
				(_Product) =>
				{
					// The product ID is the pack size appended to a prefix, so sizes 1, 4 and 9
					// give the three IDs matched below. An unmatched ID adds zero rubies.
					int _iBuyRubyNum = 0;
					//通常コインチャージ成功時
					//コイン数の切り取りとセット
					switch (_Product.definition.id)
					{
						case "jp.co.priridex.mmgg.ruby.001":
							{
								_iBuyRubyNum = 1;
							}
							break;
						case "jp.co.priridex.mmgg.ruby.004":
							{
								_iBuyRubyNum = 4;
							}
							break;
						case "jp.co.priridex.mmgg.ruby.009":
							{
								_iBuyRubyNum = 9;
							}
							break;
						default:
							break;
					}

					// Purchased rubies go to the paid count, and the display then shows iRuby.
					_GlobalData.iRuby_Paid += _iBuyRubyNum;
					getRubyNowProperty.Value = _GlobalData.iRuby;

					//差し引きされたルビーを保存する
					_GlobalData.SaveUserData(SaveDataManager.eStoreMethod.PlayerPrefs);

					//アンロック
					UnLock();

					//アナリティクス
					ProcAnalytics_BuyRuby(_iBuyRubyNum, _GlobalData.iRuby);
				},
				(_Err) =>
				{
					//アンロック
					UnLock();
				}
			);
			if (PurchaserIAP.BuyFailureReason.Success != _Status)
			{
				//アンロック
				UnLock();
			}
		}

		void ProcessBuyGold()
		{
			GlobalData _GlobalData = GlobalData.Instance;

			// At least one ruby is needed before the server is asked. With fewer, the method only
			// logs and returns.
			if (_GlobalData.iRuby < 1)
			{
				Debug.Log("ルビーナッシンング。");
				return;
			}

			AppServerManager.instance.UserMoneyGold(
				1,
				1000000,
				(model) =>
				{
					// The server response overwrites paid rubies, free rubies and gold instead of
					// adjusting them locally. Failures are ignored.
					_GlobalData.iRuby_Paid = model.ruby_paid_num;
					_GlobalData.iRuby_Free = model.ruby_free_num;
					_GlobalData.iGold = model.gold_num;
					_GlobalData.SaveUserData(SaveDataManager.eStoreMethod.PlayerPrefs);

					//UI書き換え
					onBuyGold?.Invoke();

					//アナリティクスに送信。
					ProcAnalytics_BuyGold(_GlobalData.iGold);
				},
				(resCode, errMessage) =>
				{
				}
			);
		}

		void ProcessPurchase()
		{
			// Any value other than 1 is treated as a ruby purchase.
			if (selectNowProperty.Value == 1)
			{
				ProcessBuyGold();
			}
			else
			{
				ProcessBuyRuby();
			}
		}

		private void ProcAnalytics_BuyRuby(int i_iBuyRubyNum, int i_iTotalRubyNum)
		{
			var _Params = new System.Collections.Generic.Dictionary<string, object>();

			_Params["num"] = i_iBuyRubyNum;
			UnityEngine.Analytics.Analytics.CustomEvent(MySetting.UnityAnalyticsEventName_BuyRuby, _Params);
		}

		private void ProcAnalytics_BuyGold(int i_iTotalGoldNum)
		{
			UnityEngine.Analytics.Analytics.CustomEvent(MySetting.UnityAnalyticsEventName_BuyGold);
		}

		private void OnButtonTabColorClicked()
		{
			Debug.Log("カラー購入");
		}
		private void OnButtonTabMachineClicked()
		{
			Debug.Log("マシン購入");
		}

		private void OnButtonTabRubyClicked()
		{
			Debug.Log("ルビー購入");
		}

		private void OnButtonDecisionClicked()
		{
			Debug.Log("現在選択中の項目：：：" + selectNowProperty.Value);
			Debug.Log("ルビー購入数：：：" + getRubyBuyProperty.Value);
			Debug.Log("決定");


			ProcessPurchase();
		}

		private void OnButtonReturnClicked()
		{
			Debug.Log("戻る");
		}

		private void OnButtonRubyClicked()
		{
			selectNowProperty.Value = 0;
			getRubyBuyProperty.Value = tempRubys;
		}

		private void OnButtonRubyClicked_1()
		{
			selectNowProperty.Value = 0;
			tempRubys = 1;
			getRubyBuyProperty.Value = 1;
		}
		private void OnButtonRubyClicked_4()
		{
			selectNowProperty.Value = 0;
			tempRubys = 4;
			getRubyBuyProperty.Value = 4;
		}
		private void OnButtonRubyClicked_9()
		{
			selectNowProperty.Value = 0;
			tempRubys = 9;
			getRubyBuyProperty.Value = 9;
		}

		private void OnButtonCoinClicked()
		{
			selectNowProperty.Value = 1;
			tempRubys = getRubyBuyProperty.Value;
			getRubyBuyProperty.Value = 0;
		}
	}
}
