/*
 * Drives a popup with an issue panel, an entry panel and an error-message panel from a Model of
 * reactive properties and actions. Show subscribes to panelProperty, which picks one of the two
 * main panels and copies that panel's actions into private fields. It also subscribes to
 * msgProperty, which shows or hides the message panel and refreshes the close action. Clicks
 * hooked up in Awake reach the OnButton methods, which forward to the stored actions. Hide
 * disposes both subscriptions, and OnDestroy unhooks the clicks and drops the actions.
 */
using System;
using UniRx;
using UnityEngine;

namespace UI
{
    public class UIPopCodeView : UIView
    {
        /// <summary>
        /// Passed by the caller as input[0] to Show. This view only reads its properties, never
        /// writes them, and invokes its actions when the matching button is clicked.
        /// </summary>
        public class Model
        {
            /// <summary>
            /// 0 selects the issue panel and 1 the entry panel; any other value leaves both panels
            /// as they are.
            /// </summary>
            public ReactiveProperty<int> panelProperty = null;
            /// <summary>
            /// Null hides the message panel; any non-null string is shown.
            /// </summary>
            public ReactiveProperty<string> msgProperty = null;
            public ReactiveProperty<string> p1UserIdProperty = null;
            public ReactiveProperty<string> p1CodeProperty = null;
            public ReactiveProperty<string> p1ExDataIdProperty = null;
            public Action onButtonP1OkClicked = null;
            /// <summary>
            /// Receives the user id and the code typed into the entry panel, in that order.
            /// </summary>
            public Action<string,string> onButtonP2OkClicked = null;
            public Action onButtonP2CancelClicked = null;
            public Action onButtonCloseClicked = null;
        }

        private GameObject panel1Obj;
        private GameObject panel2Obj;
        private GameObject panel3Obj;
        private UILabel p1UserIdInputLabel;
        private UILabel p1CodeInputLabel;
        private UILabel p1ExDataLabel;
        private UILabel msgLabel;
        private UIInput p1UserIdInput;
        private UIInput p1CodeInput;
        private UIInput p2UserIdInput;
        private UIInput p2CodeInput;
        private UIButton buttonP1Ok;
        private UIButton buttonP2Ok;
        private UIButton buttonP2Cancel;
        private UIButton buttonClose;

        /// <summary>
        /// Copies of the Model actions, taken inside the subscriptions, so a click uses what the
        /// Model held when the related property last fired.
        /// </summary>
        private Action onButtonP1Ok = null;
        private Action<string,string> onButtonP2Ok = null;
        private Action onButtonP2Cancel = null;
        private Action onButtonClose = null;
        
        /// <summary>
        /// Holds the two subscriptions made in Show; it is created anew on each Show and disposed
        /// in Hide.
        /// </summary>
        private CompositeDisposable disposables = null;

        public override void Show(object[] input)
        {
            // The Model must be the first element of input; the as-cast yields null for any other
            // type.
            Model model = input[0] as Model;
            
            disposables = new CompositeDisposable();

            // Both panels start hidden; panelProperty then turns one on. A later value of 0 or 1
            // turns the other panel off, so only one of them is visible at a time.
            panel1Obj.SafeSetActive(false);
            panel2Obj.SafeSetActive(false);

            // A UniRx ReactiveProperty pushes its current value on subscribe, so a panel is chosen
            // at once and again on every later change.
            model.panelProperty.Subscribe(
                panel =>
                {
                    if (panel == 0)
                    {
                        panel2Obj.SafeSetActive(false);
                        panel1Obj.SafeSetActive(true);
                        // These Model values are read once per panel change rather than subscribed
                        // to. A later change to the user id, code or extra-data property shows
                        // only when panelProperty fires 0 again.
                        p1UserIdInput.defaultText = model.p1UserIdProperty.Value;
                        p1UserIdInput.value = model.p1UserIdProperty.Value;
                        p1UserIdInput.savedAs = model.p1UserIdProperty.Value;
                        p1CodeInput.defaultText = model.p1CodeProperty.Value;
                        p1CodeInput.value = model.p1CodeProperty.Value;
                        p1CodeInput.savedAs = model.p1CodeProperty.Value;
                        p1ExDataLabel.text = model.p1ExDataIdProperty.Value;

                        onButtonP1Ok = model.onButtonP1OkClicked;

                        // The fields are filled first and then disabled, so the issue panel
                        // displays the values without accepting edits.
                        p1UserIdInput.enabled = false;
                        p1CodeInput.enabled = false;
                    }
                    else if (panel == 1)
                    {
                        panel1Obj.SafeSetActive(false);
                        panel2Obj.SafeSetActive(true);
                        // Only the entry panel's actions are taken here; onButtonP1Ok keeps
                        // whatever an earlier 0 stored.
                        onButtonP2Ok = model.onButtonP2OkClicked;
                        onButtonP2Cancel = model.onButtonP2CancelClicked;
                    }
                }
            ).AddTo(disposables);

            // Also pushes its current value on subscribe, so the message panel's initial state
            // follows msgProperty.
            model.msgProperty.Subscribe(
                msg =>
                {
                    if (msg == null)
                    {
                        panel3Obj.SetActive(false);
                    }
                    else
                    {
                        msgLabel.text = msg;
                        panel3Obj.SetActive(true);
                    }
                    
                    // Refreshed on every message, null included, so the close action is set as
                    // soon as Show subscribes.
                    onButtonClose = model.onButtonCloseClicked;
                }
            ).AddTo(disposables);
        }
        

        public override void Hide()
        {
            // Ends both subscriptions; the stored actions and the panel states stay as they were.
            disposables.SafeDispose();
        }

        public override void OnLock()
        {
        }

        public override void OnUnLock()
        {
        }

        public void OnButtonP1OkClicked()
        {
            onButtonP1Ok();
        }

        public void OnButtonP2OkClicked()
        {
            // Passes the entry panel's current text, user id first and code second.
            onButtonP2Ok(p2UserIdInput.value, p2CodeInput.value);
        }

        public void OnButtonP2CancelClicked()
        {
            onButtonP2Cancel();
        }

        public void OnButtonCloseClicked()
        {
            // Hides the message panel directly instead of waiting for msgProperty to become null;
            // the Model action decides what follows.
            panel3Obj.SetActive(false);
            onButtonClose();
        }
        
        void Awake()
        {
            // These child paths must exist under this object, because Find returns null otherwise
            // and the member access that follows throws.
            panel1Obj = transform.Find("PanelIssue").gameObject;
            panel2Obj = transform.Find("PanelInput").gameObject;
            panel3Obj = transform.Find("PanelErrorMsg").gameObject;
            
            msgLabel = transform.Find("PanelErrorMsg/Label").GetComponent<UILabel>();

            p1UserIdInputLabel = transform.Find("PanelIssue/InputUser/Label").GetComponent<UILabel>();
            p1CodeInputLabel = transform.Find("PanelIssue/InputCode/Label").GetComponent<UILabel>();
            p1ExDataLabel = transform.Find("PanelIssue/LabelExData").GetComponent<UILabel>();

            p1UserIdInput = transform.Find("PanelIssue/InputUser/Label").GetComponent<UIInput>();
            p1CodeInput = transform.Find("PanelIssue/InputCode/Label").GetComponent<UIInput>();
            p2UserIdInput = transform.Find("PanelInput/InputUser/Label").GetComponent<UIInput>();
            p2CodeInput = transform.Find("PanelInput/InputCode/Label").GetComponent<UIInput>();

            buttonP1Ok = transform.Find("PanelIssue/ButtonOk").GetComponent<UIButton>();
            buttonP2Ok = transform.Find("PanelInput/ButtonOk").GetComponent<UIButton>();
            buttonP2Cancel = transform.Find("PanelInput/ButtonCancel").GetComponent<UIButton>();
            buttonClose = transform.Find("PanelErrorMsg/ButtonClose").GetComponent<UIButton>();

            // Each handler is attached once per instance; OnDestroy removes the same four.
            EventDelegate.Add(buttonP1Ok.onClick, OnButtonP1OkClicked);
            EventDelegate.Add(buttonP2Ok.onClick, OnButtonP2OkClicked);
            EventDelegate.Add(buttonP2Cancel.onClick, OnButtonP2CancelClicked);
            EventDelegate.Add(buttonClose.onClick, OnButtonCloseClicked);
        }

        void OnDestroy()
        {
            EventDelegate.Remove(buttonP1Ok.onClick, OnButtonP1OkClicked);
            EventDelegate.Remove(buttonP2Ok.onClick, OnButtonP2OkClicked);
            EventDelegate.Remove(buttonP2Cancel.onClick, OnButtonP2CancelClicked);
            EventDelegate.Remove(buttonClose.onClick, OnButtonCloseClicked);

            // Drops the references to the Model actions.
            onButtonP1Ok = null;
            onButtonP2Ok = null;
            onButtonP2Cancel = null;
            onButtonClose = null;
        }
    }
}
