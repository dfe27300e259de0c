/*
 * Shows the winnings screen. PrizeGold and CurrentGold are reactive values shared with the view,
 * so a caller can set them before or after Show. The exit button invokes onEnd.
 */
using System.Collections;
using UnityEngine;
using UniRx;
using UnityEngine.Events;

namespace UI
{
    public class UIWinningsController : UIController<UIWinningsView>
    {
        GlobalData globalData;
        public UnityEvent onEnd;

        #region "変数定義"
        private ReactiveProperty<int> getGoldNowProperty = new ReactiveProperty<int>(0);
        private ReactiveProperty<int> moneyProperty = new ReactiveProperty<int>(0);
        #endregion

        #region "外部呼び出し用プロパティ"

        public int PrizeGold
        {
            get
            {
                return getGoldNowProperty.Value;
            }
            set
            {
                getGoldNowProperty.Value = value;
            }
        }

        public int CurrentGold
        {
            get
            {
                return moneyProperty.Value;
            }
            set
            {
                moneyProperty.Value = value;
            }
        }
        #endregion

        protected override IEnumerator Show()
        {
            // Defers view.Show by one frame. Values set during that frame are already in the
            // properties when the view first reads them.
            yield return null;

            view.Show(new UIWinningsView.Model
            {
                getGoldNowProperty = getGoldNowProperty,
                moneyProperty = moneyProperty,
                onButtonExitClicked = OnButtonExitClicked,
            });

            yield break;
        }

        //終了ボタン押下時
        private void OnButtonExitClicked()
        {
            Debug.Log("終了");

            // When onEnd is null, exiting does nothing beyond the log.
            if (onEnd != null)
            {
                onEnd.Invoke();
            }
        }

    }
}
