/*
 * Builds the login-bonus strip. Show clears the grid and adds one prefab item for each
 * loginBonusList entry whose index 0 is not zero, naming each item after that index. It then
 * compares a running counter with loginBonusNumProperty. Items at or below the count show a
 * received image, with the one at the count animated, and their labels cleared. Later items show a
 * day text, an amount (index 2) and an item name (index 3). A Perfect object is shown only when
 * the count is exactly 5, and the exit button forwards to the Model's action set in Show.
 */
using UnityEngine;
using System;
using MiniJSON;
using System.Collections.Generic;

namespace UI
{
    public class UILoginBonusView : UIView
    {

        public class Model
        {
            public UniRx.ReactiveProperty<int> loginBonusNumProperty;
            public UniRx.ReactiveProperty<string> periodProperty;
            public List<List<string>> loginBonusList;
            public System.Action onButtonExitClicked;
        }

        private UnityEngine.GameObject loginBonusListObj;
        private UnityEngine.GameObject goPerfect;
        /// <summary>
        /// Position counter compared against loginBonusNumProperty. It is a field and is reset at
        /// the start of Show.
        /// </summary>
        private int nowLBcount;
        /// <summary>
        /// A scratch buffer for the current item's labels; only indices 0, 2 and 3 are written.
        /// </summary>
        private string[] txtNosNowArray = new string[6];
        private UILabel periodLabel;
        private UIButton buttonExit;
        private System.Action onButtonExit;
        private UniRx.CompositeDisposable disposables;

        public override void Show(object[] input)
        {
            var _Model = input[0] as Model;

            disposables = new UniRx.CompositeDisposable();
            nowLBcount = 0;

            var _Grid = transform.Find("ScrollViewLB/Grid");
            // The loop runs backwards because detaching a child shifts the indices after it.
            // Detaching before Destroy matters because Destroy takes effect only at the end of the
            // frame, and the grid would otherwise still lay out the old items.
            for (int i = _Grid.childCount - 1; i >= 0; i--)
            {
                var _Old = _Grid.GetChild(i);
                _Old.parent = null;
                Destroy(_Old.gameObject);
            }

            periodLabel.text = LocalizedDataManager.GetText("sys25").Replace("<tag:string>", _Model.periodProperty.Value);

            foreach (var _LoginBonus in _Model.loginBonusList)
            {
                // An entry whose index 0 is "0" gets no item but still advances the counter. A
                // non-numeric index 0 makes Convert.ToInt32 throw FormatException.
                if (Convert.ToInt32(_LoginBonus[0]) != 0)
                {
                    // GameObject.Find searches the whole scene for this path rather than only
                    // under this transform.
                    var _Go = NGUITools.AddChild(UnityEngine.GameObject.Find("ScrollViewLB/Grid"), loginBonusListObj);
                    // The later path lookups depend on this name. If two entries share an id, Find
                    // returns the first match.
                    _Go.name = _LoginBonus[0];

                    // Trace with count 2 and entries 1 to 4: entries 1 and 2 get the static image,
                    // entry 3 gets the animated one, and the counter reaches 3. Entry 4 then falls
                    // to the else branch. That branch does not advance the counter, so every later
                    // entry also shows labels.
                    if (nowLBcount <= _Model.loginBonusNumProperty.Value)
                    {
                        txtNosNowArray[0] = string.Empty;
                        txtNosNowArray[2] = string.Empty;
                        txtNosNowArray[3] = string.Empty;
                        if (nowLBcount == _Model.loginBonusNumProperty.Value)
                        {
                            transform.Find("ScrollViewLB/Grid/" + _LoginBonus[0] + "/GetImgAni").gameObject.SetActive(true);
                            transform.Find("ScrollViewLB/Grid/" + _LoginBonus[0] + "/GetImg").gameObject.SetActive(false);
                        }
                        else
                        {
                            transform.Find("ScrollViewLB/Grid/" + _LoginBonus[0] + "/GetImg").gameObject.SetActive(true);
                            transform.Find("ScrollViewLB/Grid/" + _LoginBonus[0] + "/GetImgAni").gameObject.SetActive(false);
                        }
                        nowLBcount++;
                    }
                    else
                    {
                        txtNosNowArray[0] = LocalizedDataManager.GetText("sys26").Replace("<tag:string>", _LoginBonus[0].ToString());
                        txtNosNowArray[2] = "+" + _LoginBonus[2];
                        txtNosNowArray[3] = _LoginBonus[3];
                        transform.Find("ScrollViewLB/Grid/" + _LoginBonus[0] + "/GetImg").gameObject.SetActive(false);
                        transform.Find("ScrollViewLB/Grid/" + _LoginBonus[0] + "/GetImgAni").gameObject.SetActive(false);
                    }

                    transform.Find("ScrollViewLB/Grid/" + _LoginBonus[0] + "/LabelDay").GetComponent<UILabel>().text = txtNosNowArray[0];
                    transform.Find("ScrollViewLB/Grid/" + _LoginBonus[0] + "/LabelItemName").GetComponent<UILabel>().text = txtNosNowArray[3];
                    transform.Find("ScrollViewLB/Grid/" + _LoginBonus[0] + "/LabelItemNum").GetComponent<UILabel>().text = txtNosNowArray[2];
                }
                else
                {
                    nowLBcount++;
                }
            }

            // Counts of 6 or more hide Perfect, the same as counts below 5.
            if (_Model.loginBonusNumProperty.Value == 5)
            {
                goPerfect.SafeSetActive(true);
            }
            else
            {
                goPerfect.SafeSetActive(false);
            }

            // The old children were detached above, so only the newly added items are laid out.
            transform.Find("ScrollViewLB/Grid").GetComponent<UIGrid>().Reposition();

            onButtonExit = _Model.onButtonExitClicked;
        }

        /// <summary>
        /// Show adds nothing to disposables, so this disposes an empty set.
        /// </summary>
        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public void OnButtonExitClicked()
        {
            // Before Show assigns the action this field is null, and the call throws.
            onButtonExit();
        }

        #region UnityEvent

        private void Awake()
        {
            // The item prefab is loaded once and instantiated in each Show.
            loginBonusListObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UILoginBonusWindow");
            periodLabel = transform.Find("Label").GetComponent<UILabel>();
            buttonExit = transform.Find("ButtonExit").GetComponent<UIButton>();
            goPerfect = transform.Find("Perfect").gameObject;

            EventDelegate.Add(buttonExit.onClick, OnButtonExitClicked);
        }

        private void OnDestroy()
        {
            EventDelegate.Remove(buttonExit.onClick, OnButtonExitClicked);
            onButtonExit = null;
        }

        #endregion
    }
}
