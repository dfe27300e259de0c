/*
 * Shows a room name and forwards five button clicks to the presenter. Show reads a Model from
 * input[0], mirrors roomNameProperty into the label and stores the model's actions. Awake finds
 * the buttons by path and routes their clicks to the public handlers, which invoke those actions.
 * Hide disposes the subscription.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;

namespace UI
{
    public class UICreateHostView : UIView
    {
        public class Model
        {
            /// <summary>
            /// Each value replaces the label text, starting with the current value on subscribe.
            /// </summary>
            public ReactiveProperty<string> roomNameProperty;

            public Action onButtonCancelClicked;
            public Action onButtonDecisionClicked;
            public Action onButtonRoomCreateClicked;
            public Action onButtonPasswdClicked;
            public Action onButtonSetupClicked;
        }
        
        public SpriteLoader spriteLoader4itemAtlas;

        UILabel roomName;

        UIButton buttonCancel;
        UIButton buttonDecision;
        UIButton buttonRoomCreate;
        UIButton buttonPasswd;
        UIButton buttonSetup;

        /// <summary>
        /// Set in Show and cleared in OnDestroy. The handlers invoke them directly, so a click
        /// before Show throws NullReferenceException.
        /// </summary>
        Action onButtonCancel;
        Action onButtonDecision;
        Action onButtonRoomCreate;
        Action onButtonPasswd;
        Action onButtonSetup;

        /// <summary>
        /// Created in each Show and disposed in Hide.
        /// </summary>
        CompositeDisposable disposables;

        bool cacheExitButtonEnabled;
        bool cacheSetupButtonEnabled;

        public override void Show(object[] input)
        {
            Model model = input[0] as Model;

            disposables = new CompositeDisposable();

            model.roomNameProperty.Subscribe(n =>
            {
                roomName.text = n;
            }).AddTo(disposables);

            onButtonCancel = model.onButtonCancelClicked;
            onButtonDecision = model.onButtonDecisionClicked;
            onButtonRoomCreate = model.onButtonRoomCreateClicked;
            onButtonPasswd = model.onButtonPasswdClicked;
            onButtonSetup = model.onButtonSetupClicked;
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

        /// <summary>
        /// Each handler invokes the matching action stored by the last Show.
        /// </summary>
        public void OnButtonCancelClicked()
        {
            onButtonCancel.Invoke();
        }

        public void OnButtonDecisionClicked()
        {
            onButtonDecision.Invoke();
        }

        public void OnButtonRoomCreateClicked()
        {
            onButtonRoomCreate.Invoke();
        }

        public void OnButtonPasswdClicked()
        {
            onButtonPasswd.Invoke();
        }

        public void OnButtonSetupClicked()
        {
            onButtonSetup.Invoke();
        }

        /// <summary>
        /// Children are found by fixed paths; the setup button lives at ButtonSet.
        /// </summary>
        void Awake()
        {
            // Atlas を生成します。
            spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/UIRTSysAtlas");

            roomName = transform.Find("Window/InputHostName/Label").GetComponent<UILabel>();
            buttonCancel = transform.Find("ButtonCancel").GetComponent<UIButton>();
            buttonDecision = transform.Find("ButtonDecision").GetComponent<UIButton>();
            buttonRoomCreate = transform.Find("ButtonRoomCreate").GetComponent<UIButton>();
            buttonPasswd = transform.Find("ButtonPasswd").GetComponent<UIButton>();
            buttonSetup = transform.Find("ButtonSet").GetComponent<UIButton>();

            // Attached once for the view's lifetime and removed in OnDestroy.
            EventDelegate.Add(buttonCancel.onClick, OnButtonCancelClicked);
            EventDelegate.Add(buttonDecision.onClick, OnButtonDecisionClicked);
            EventDelegate.Add(buttonRoomCreate.onClick, OnButtonRoomCreateClicked);
            EventDelegate.Add(buttonPasswd.onClick, OnButtonPasswdClicked);
            EventDelegate.Add(buttonSetup.onClick, OnButtonSetupClicked);
        }

        /// <summary>
        /// Removes the handlers added in Awake and drops the model actions.
        /// </summary>
        void OnDestroy()
        {
            EventDelegate.Remove(buttonCancel.onClick, OnButtonCancelClicked);
            EventDelegate.Remove(buttonDecision.onClick, OnButtonDecisionClicked);
            EventDelegate.Remove(buttonRoomCreate.onClick, OnButtonRoomCreateClicked);
            EventDelegate.Remove(buttonPasswd.onClick, OnButtonPasswdClicked);
            EventDelegate.Remove(buttonSetup.onClick, OnButtonSetupClicked);

            onButtonCancel = null;
            onButtonDecision = null;
            onButtonRoomCreate = null;
            onButtonPasswd = null;
            onButtonSetup = null;
        }

        void Update()
        {

        }
    }
}
