/*
 * Builds the stage select screen. Show marks which of the eight stage rows are playable according
 * to the global simplified game level. It then passes the list, the button handlers and the
 * callback object to the view. Each row holds an open flag followed by three strings, and the
 * button handlers here are empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace UI
{
    public class UIStageSelectController : UIController<UIStageSelectView>
    {
        #region "変数定義"

        /// <summary>
        /// The open flags are the strings "1" and "0", stored as the first item of each stageList
        /// row.
        /// </summary>
        private const string OPEN = "1";
        private const string CLOSE = "0";

        /// <summary>
        /// The list lives on the instance, and Show only ever sets rows to OPEN. A row opened once
        /// therefore stays open on later Shows of the same controller.
        /// </summary>
        private List<List<string>> stageList = new List<List<string>>
        {
            new List<string>{ OPEN,"1010", "cn2", "cs2"},
            new List<string>{ CLOSE,"1040", "cn3", "cs3"},
            new List<string>{ CLOSE,"1030", "cn4", "cs4"},
            new List<string>{ CLOSE,"1020", "cn5", "cs5"},
            new List<string>{ CLOSE,"2010", "cn102", "cs22"},     //追加
            new List<string>{ CLOSE,"2040", "cn103", "cs23"},     //追加
            new List<string>{ CLOSE,"2030", "cn104", "cs24"},     //追加
            new List<string>{ CLOSE,"2020", "cn105", "cs25"},     //追加
        };

        public MonoBehaviour callback;

        #endregion



        protected override IEnumerator Show()
        {
            // 遊べるコースを切り替え
            switch (GlobalData.Instance.SimplifiedGameLevel)
            {
                // Lvv changes nothing, which leaves only row 0 open as initialised. A level with
                // no case here has the same effect.
                case GlobalData.eSimplifiedGameLevel.Lvv:
                    break;
                case GlobalData.eSimplifiedGameLevel.Lv0:
                    stageList[0][0] = OPEN;
                    break;
                // Lv1 opens row 5, one of the later four, but not rows 1 to 3.
                case GlobalData.eSimplifiedGameLevel.Lv1:
                    stageList[0][0] = OPEN;
                    stageList[5][0] = OPEN;
                    break;
                case GlobalData.eSimplifiedGameLevel.Lv2:
                    stageList[0][0] = OPEN;
                    stageList[1][0] = OPEN;
                    stageList[6][0] = OPEN;
                    break;
                case GlobalData.eSimplifiedGameLevel.Lv3:
                // Lv3 and Lv4 share this case. Rows 0 to 3 open, and rows 4 to 7 open only when
                // IsAdFreeValid returns true.
                case GlobalData.eSimplifiedGameLevel.Lv4:
                    stageList[0][0] = OPEN;
                    stageList[1][0] = OPEN;
                    stageList[2][0] = OPEN;
                    stageList[3][0] = OPEN;
                    if(GlobalData.Instance.IsAdFreeValid())
                    {
                        stageList[4][0] = OPEN;
                        stageList[5][0] = OPEN;
                        stageList[6][0] = OPEN;
                        stageList[7][0] = OPEN;
                    }
                    break;
            }

            view.Show(new UIStageSelectView.Model
            {
                stageList = stageList,
                onButtonTabMachineClicked = OnButtonTabMachineClicked,
                onButtonStartClicked = OnButtonStartClicked,
                onButtonReturnClicked = OnButtonReturnClicked,
                callback = callback,
            });
            yield break;
        }



        //マシンがタブ押下時
        private void OnButtonTabMachineClicked()
        {
        }

        //スタートボタン押下時
        private void OnButtonStartClicked()
        {
        }

        //戻るボタン押下時
        private void OnButtonReturnClicked()
        {

        }
    }
}
