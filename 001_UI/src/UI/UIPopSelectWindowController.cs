/*
 * Drives a general confirmation popup with yes and no buttons. Pattern and Msg are reactive
 * properties handed to the view, while the window type and width are plain fields copied into the
 * model, so those two must be set before Show. selectList gives the view one pair of strings per
 * row. Both the ruby and plain variants of each button forward to the same onButtonYes or
 * onButtonNo callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace UI
{
    //汎用の確認ポップアップ
    public class UIPopSelectWindowController : UIController<UIPopSelectWindowView>
    {

        #region "変数定義"

        /// <summary>
        /// Starts at 4, which is also the index of the last of selectList's five rows.
        /// </summary>
        private ReactiveProperty<int> patternProperty = new ReactiveProperty<int>(4);
        private ReactiveProperty<string> msgProperty = new ReactiveProperty<string>(string.Empty);

        /// <summary>
        /// A plain field, not a reactive one. Its value is copied at Show, so a later WindowType
        /// change does not reach a window already shown.
        /// </summary>
        private UIPopSelectWindowView.eWindowType eWindowType;
        private int iWindowWidth = 650;

        public System.Action onButtonYes;
        public System.Action onButtonNo;

        /// <summary>
        /// Five rows of two strings each; row 0 is empty, and rows 1 and 2 are identical.
        /// </summary>
        private List<List<string>> selectList = new List<List<string>>()
        {
            new List<string>{string.Empty,string.Empty},
            new List<string>{"sys40","sys41"},
            new List<string>{"sys40","sys41"},
            new List<string>{"sys45","sys46"},
            new List<string>{"sys42","sys43"},
        };
        #endregion

        #region "外部呼び出し用プロパティ"
        public int Pattern
        {
            get
            {
                return patternProperty.Value;
            }
            set
            {
                patternProperty.Value = value;
            }
        }

        public string Msg
        {
            get
            {
                return msgProperty.Value;
            }
            set
            {
                msgProperty.Value = value;
            }
        }

        public UIPopSelectWindowView.eWindowType WindowType
        {
            get
            {
                return eWindowType;
            }
            set
            {
                eWindowType = value;
            }
        }

        public int WindowWidth
        {
            get
            {
                return iWindowWidth;
            }
            set
            {
                iWindowWidth = value;
            }
        }

        #endregion

        protected override IEnumerator Show()
        {
            view.Show(new UIPopSelectWindowView.Model
            {
                patternProperty = patternProperty,
                selectList = selectList,
                msgProperty = msgProperty,
                onButtonYesRubyClicked = OnButtonYesRubyClicked,
                onButtonNoRubyClicked = OnButtonNoRubyClicked,
                onButtonYesClicked = OnButtonYesClicked,
                onButtonNoClicked = OnButtonNoClicked,
                windowType = eWindowType,
                windowWidth = iWindowWidth
            });
            yield break;
        }

        //Yesボタン(ルビ)押下時
        private void OnButtonYesRubyClicked()
        {
            // Same callback as the plain Yes button, so the caller cannot tell which variant was
            // pressed.
            if (onButtonYes != null)
            {
                onButtonYes();
            }
        }
        //Noボタン(ルビ)押下時
        private void OnButtonNoRubyClicked()
        {
            if (onButtonNo != null)
            {
                onButtonNo();

            }
        }

        //Yesボタン押下時
        private void OnButtonYesClicked()
        {
            if (onButtonYes != null)
            {
                onButtonYes();

            }
        }
        //Noボタン押下時
        private void OnButtonNoClicked()
        {
            // Because of the null check, a No press has no effect when no callback is set.
            if (onButtonNo != null)
            {
                onButtonNo();
            }
        }

    }
}
