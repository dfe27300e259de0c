/*
 * Controls a popup with a display panel and an input panel. Callers set the panel, message, user
 * ID, code and date through properties backed by reactive properties the view shares, so later
 * changes reach a view that is already shown. Button clicks from the view are forwarded to the
 * public callbacks, and each forward is skipped when its callback is null. The close button only
 * logs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

namespace UI
{
    public class UIPopCodeController : UIController<UIPopCodeView>
    {

        #region "定義"

        /// <summary>
        /// PanelType is an int, so these values only apply once cast: Show is 0 and Input is 1.
        /// </summary>
        public enum ePanelType
        {
            Show,
            Input,
        }

        #endregion

        #region "変数定義"

        private ReactiveProperty<int> panelProperty = new ReactiveProperty<int>();
        private ReactiveProperty<string> msgProperty = new ReactiveProperty<string>();
        private ReactiveProperty<string> p1UserIdProperty = new ReactiveProperty<string>();
        private ReactiveProperty<string> p1CodeProperty = new ReactiveProperty<string>();
        private ReactiveProperty<string> p1ExDataIdProperty = new ReactiveProperty<string>();

        public System.Action onButtonOK;

        public System.Action onButtonCancel;

        /// <summary>
        /// Receives the two strings the view passes from the input panel's OK button, in order:
        /// user ID, then password.
        /// </summary>
        public System.Action<string, string> onButtonOKInput;

        #endregion

        #region "外部呼び出し用プロパティ"

        public string ErrorMsg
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

        /// <summary>
        /// Stored as an int rather than ePanelType, so out-of-range values are not rejected here.
        /// </summary>
        public int PanelType
        {
            get
            {
                return panelProperty.Value;
            }
            set
            {
                panelProperty.Value = value;
            }
        }

        public string UserID
        {
            get
            {
                return p1UserIdProperty.Value;
            }
            set
            {
                p1UserIdProperty.Value = value;
            }
        }

        public string InheritCode
        {
            get
            {
                return p1CodeProperty.Value;
            }
            set
            {
                p1CodeProperty.Value = value;
            }
        }

        /// <summary>
        /// Reads and writes p1ExDataIdProperty, which the view receives under that field name.
        /// </summary>
        public string LimitDate
        {
            get
            {
                return p1ExDataIdProperty.Value;
            }
            set
            {
                p1ExDataIdProperty.Value = value;
            }
        }

        #endregion



        protected override IEnumerator Show()
        {
            view.Show(new UIPopCodeView.Model
            {
                panelProperty = panelProperty,
                msgProperty = msgProperty,
                p1UserIdProperty = p1UserIdProperty,
                p1CodeProperty = p1CodeProperty,
                p1ExDataIdProperty = p1ExDataIdProperty,
                onButtonP1OkClicked = OnButtonP1OkClicked,
                onButtonP2OkClicked = OnButtonP2OkClicked,
                onButtonP2CancelClicked = OnButtonP2CancelClicked,
                onButtonCloseClicked = OnButtonCloseClicked,

            });
            yield break;
        }


        private void OnButtonP1OkClicked()
        {
            if (onButtonOK != null)
            {
                onButtonOK();
            }
        }

        private void OnButtonP2OkClicked(string i_sUserID, string i_sPassword)
        {
            if (onButtonOKInput != null)
            {
                onButtonOKInput(i_sUserID, i_sPassword);
            }
        }

        private void OnButtonP2CancelClicked()
        {
            if (onButtonCancel != null)
            {
                onButtonCancel();
            }
        }

        /// <summary>
        /// Only logs. No callback fires, so closing goes through none of the public actions.
        /// </summary>
        private void OnButtonCloseClicked()
        {
            Debug.Log("P3Ok");

        }
    }
}
