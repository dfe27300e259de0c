/*
 * Shows a single message window whose width and text follow reactive Model properties, and
 * forwards its close button to a Model action. Show subscribes to both properties and stores the
 * action, and Hide disposes the subscriptions. Awake finds the children and hooks the button, and
 * OnDestroy unhooks it.
 */
using System;
using UniRx;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 汎用ポップアップ用UIView
    /// </summary>
    public class UIPopMsgWindowView : UIView
    {
        public class Model
        {
            public ReactiveProperty<string> msgProperty = null;
            /// <summary>
            /// Pixel width for the window sprite. The label is kept 40 narrower, so 650 gives a
            /// 610-wide label.
            /// </summary>
            public ReactiveProperty<int> windowWidthProperty = null;
            public Action onButtonCloseClicked = null;

        }

        private UILabel msgLabel;
        private GameObject msgObj;
        private UI2DSprite window2DSpr;
        private UIButton buttonClose;
        /// <summary>
        /// Read once in Show, unlike the properties, so a later change to the Model's action is
        /// seen only on the next Show.
        /// </summary>
        private Action onButtonClose = null;
        private CompositeDisposable disposables = null;
        
        public override void Show(object[] input)
        {
            Model model = input[0] as Model;
            
            disposables = new CompositeDisposable();
            
            // Subscribed before the message, so on the initial push the width is applied before
            // the text.
            model.windowWidthProperty.Subscribe(
                wid =>
                {
                    window2DSpr.width = wid;
                    msgLabel.width = wid - 40;
                }
            ).AddTo(disposables);
            
            model.msgProperty.Subscribe(
                msg =>
                {
                    // Null hides the whole PanelClose object, which also holds the window sprite
                    // and the close button.
                    if (msg == null)
                    {
                        msgObj.SetActive(false);
                    }
                    else
                    {
                        msgLabel.text = msg;
                        msgObj.SetActive(true);
                    }
                }
            ).AddTo(disposables);

            onButtonClose = model.onButtonCloseClicked;
        }

        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public override void OnLock()
        {
        }

        public override void OnUnLock()
        {
        }

        public void OnButtonCloseClicked()
        {
            // Hides the panel directly while msgProperty keeps its value. The panel shows again
            // when that property changes to a non-null value, or on the next Show.
            msgObj.SetActive(false);
            onButtonClose();
        }
        
        void Awake()
        {
            msgLabel = transform.Find("PanelClose/Label").GetComponent<UILabel>();
            msgObj = transform.Find("PanelClose").gameObject;
            window2DSpr = transform.Find("PanelClose/Window").GetComponent<UI2DSprite>();
            buttonClose = transform.Find("PanelClose/ButtonClose").GetComponent<UIButton>();
            EventDelegate.Add(buttonClose.onClick, OnButtonCloseClicked);
        }

        void OnDestroy()
        {
            EventDelegate.Remove(buttonClose.onClick, OnButtonCloseClicked);
            onButtonClose = null;
        }
    }
}
