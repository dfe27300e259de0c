/*
 * Backs the waiting room, where a countdown value and an eight-slot machine list are shared with
 * the view. SetPlayerName and RemovePlayerName fill or empty a slot and push the whole list to the
 * view when one exists. Slots changed before Show are still seen, because Show passes the same
 * list object. The return and start buttons only log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace UI
{
    public class UIWaitingRoomController : UIController<UIWaitingRoomView>
    {

        #region "変数定義"
        /// <summary>
        /// Starts at 30 until SetCountdownTime replaces it.
        /// </summary>
        private ReactiveProperty<float> waitTimeProperty = new ReactiveProperty<float>(30.0f);

        /// <summary>
        /// Each row is three strings. These methods only change item 1, the "1"/"0" slot flag, and
        /// item 2, the name, leaving item 0 at "0".
        /// </summary>
        private List<List<string>> MachineList = new List<List<string>>
        {
            new List<string>{"0","0",string.Empty},
            new List<string>{"0","0",string.Empty},
            new List<string>{"0","0",string.Empty},
            new List<string>{"0","0",string.Empty},
            new List<string>{"0","0",string.Empty},
            new List<string>{"0","0",string.Empty},
            new List<string>{"0","0",string.Empty},
            new List<string>{"0","0",string.Empty}
        };
        #endregion

        #region "外部呼び出し用プロパティ"

        public void SetCountdownTime(float inTime)
        {
            waitTimeProperty.Value = inTime;
        }

        public void SetPlayerName(int i_PlayerNo, string i_Name)
        {
            // Rejects numbers of 8 or more; for example, 8 would need a Count of 9. A negative
            // number passes this check, and the list indexer then throws.
            if (MachineList.Count < i_PlayerNo + 1)
            {
                return;
            }
            MachineList[i_PlayerNo][1] = "1";
            MachineList[i_PlayerNo][2] = i_Name;

            if (view != null)
            {
                view.UpdateShow(MachineList);
            }

        }

        public void RemovePlayerName(int i_PlayerNo)
        {
            if (MachineList.Count < i_PlayerNo + 1)
            {
                return;
            }
            MachineList[i_PlayerNo][1] = "0";
            MachineList[i_PlayerNo][2] = string.Empty;

            if (view != null)
            {
                view.UpdateShow(MachineList);
            }

        }

    

        #endregion


        protected override IEnumerator Show()
        {
            view.Show(new UIWaitingRoomView.Model
            {
                waitTimeProperty = waitTimeProperty,
                MachineList = MachineList,
                onButtonReturnClicked = OnButtonReturnClicked,
                onButtonStartClicked = OnButtonStartClicked
            });
            yield break;
        }




        //戻るボタン押下時
        private void OnButtonReturnClicked()
        {
            Debug.Log("戻る");

        }

        //スタートボタン押下時
        private void OnButtonStartClicked()
        {
            Debug.Log("スタート");
        }

        void OnGUI()
        {
        }
    }
}
