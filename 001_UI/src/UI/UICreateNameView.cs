/*
 * Drives the name-entry screen. Awake finds the name label and the cancel, decision and setup
 * buttons under fixed child paths, and hooks each button's onClick to a public handler. Show reads
 * a Model from its first argument and mirrors nameProperty into the label through a subscription
 * held in a CompositeDisposable. Show also stores the model's three actions. Each click is passed
 * on to the action stored by the most recent Show, so Show has to run before any click. Hide
 * disposes the subscription, and after that the label no longer follows the property.
 */
using System;
using UniRx;
using UnityEngine;

namespace UI
{
    /// <summary>
    /// 名前入力画面
    /// </summary>
    public class UICreateNameView : UIView
    {

        // Model定義
        public class Model
        {
            // ゲームシーンのラベルを変更
            public ReactiveProperty<string> nameProperty;

            // 離脱ボタンが押された時の通知
            public Action onButtonCancelClicked;

            // 決定ボタンが押された時の通知
            public Action onButtonDecisionClicked;

            // 設定ボタンが押された時の通知
            public Action onButtonSetupClicked;
        }

        /// <summary>
        /// ルーム名ラベル
        /// </summary>
        private UILabel roomName;

        /// <summary>
        /// ボタンキャンセルボタン
        /// </summary>
        private UIButton buttonCancel;

        /// <summary>
        /// 決定ボタン
        /// </summary>
        private UIButton buttonDecision;

        /// <summary>
        /// 設定ボタン
        /// </summary>
        private UIButton buttonSetup;

        /// <summary>
        /// ボタンキャンセル押下時のコールバック
        /// </summary>
        private Action onButtonCancel;

        /// <summary>
        /// 決定ボタンクリック時のコールバック
        /// </summary>
        private Action onButtonDecision;

        /// <summary>
        /// 設定ボタンクリック時のコールバック
        /// </summary>
        private Action onButtonSetup;

        /// <summary>
        /// サブスクリプション一括管理
        /// </summary>
        private CompositeDisposable disposables;

        /// <summary>
        /// 客参加ボタンのタッチ前のactive状態
        /// </summary>
        private bool cacheExitButtonEnabled = false;

        /// <summary>
        /// 設定ボタンのタッチ前のactive状態
        /// </summary>
        private bool cacheSetupButtonEnabled = false;

        /// <summary>
        /// アイテムアトラス
        /// </summary>
        public SpriteLoader spriteLoader4itemAtlas;

        /// <summary>
        /// サブUIの表示を行う(オーバーライドメソッド)
        /// </summary>
        /// <param name="input">引数群</param>
        public override void Show(params object[] input)
        {
            // 引数を取得
            var model = input[0] as Model;

            // このViewが破棄された時に、まとめて購読解除できるようにしておく
            disposables = new CompositeDisposable();

            // ルーム名のテキストを監視
            model.nameProperty.Subscribe(n =>
            {
                // テキストを受け取った値に変更する
                this.roomName.text = n;
            }).AddTo(disposables);

            // ボタンキャンセルクリック時の挙動を格納
            this.onButtonCancel = model.onButtonCancelClicked;
            // 決定ボタンクリック時の挙動を格納
            this.onButtonDecision = model.onButtonDecisionClicked;
            // 設定ボタンクリック時の挙動を格納
            this.onButtonSetup = model.onButtonSetupClicked;
        }

        /// <summary>
        /// サブUIの非表示を行う
        /// </summary>
        override public void Hide()
        {
            // サブスクリプションを開放する
            disposables.SafeDispose();
        }

        /// <summary>
        /// UI操作できないようにする
        /// </summary>
        public override void OnLock()
        {
        }

        /// <summary>
        /// UI操作できるようにする
        /// </summary>
        public override void OnUnLock()
        {
        }

        /// <summary>
        /// キャンセルボタンクリック時の挙動
        /// </summary>
        public void OnButtonCancelClicked()
        {
            // Calls the action that Show stored. Before Show has run, or after OnDestroy has
            // cleared it, the field is null and this call throws NullReferenceException.
            this.onButtonCancel();
        }

        /// <summary>
        /// 決定ボタンクリック時の挙動
        /// </summary>
        public void OnButtonDecisionClicked()
        {
            // Passes the decision click to the model's action. Each later Show with a new Model
            // replaces that action.
            this.onButtonDecision();
            
        }

        /// <summary>
        /// 設定ボタンクリック時の挙動
        /// </summary>
        public void OnButtonSetupClicked()
        {
            // Calls the setup action stored by the latest Show, so the same rule applies: it is
            // null before Show and after OnDestroy.
            this.onButtonSetup();
        }

        /// <summary>
        /// Sceneの初期化完了時に呼ばれる
        /// </summary>
        void Awake()
        {
            // Builds the sprite loader once per instance, when the object wakes. The field is
            // public, and no other code in this class reads it.
            this.spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/UIRTSysAtlas");

            // transform.Find returns null for a missing child path, and calling GetComponent on
            // that null throws. So these four children must exist under this view. Show writes the
            // name into the label found here.
            roomName = transform.Find("Input/Label").GetComponent<UILabel>();
            // ボタンキャンセル
            buttonCancel = transform.Find("ButtonCancel").GetComponent<UIButton>();
            // 決定ボタン
            buttonDecision = transform.Find("ButtonDecision").GetComponent<UIButton>();
            // 設定ボタン
            buttonSetup = transform.Find("ButtonSet").GetComponent<UIButton>();

            // ボタンキャンセル
            EventDelegate.Add(buttonCancel.onClick, this.OnButtonCancelClicked);
            // 決定ボタン
            EventDelegate.Add(buttonDecision.onClick, this.OnButtonDecisionClicked);
            // 設定ボタン
            EventDelegate.Add(buttonSetup.onClick, this.OnButtonSetupClicked);

        }

        /// <summary>
        /// UIView自身が破棄される時
        /// </summary>
        void OnDestroy()
        {
            // Removes exactly the handlers added in Awake, so the buttons stop calling into this
            // destroyed view.
            EventDelegate.Remove(buttonCancel.onClick, this.OnButtonCancelClicked);
            EventDelegate.Remove(buttonDecision.onClick, this.OnButtonDecisionClicked);
            EventDelegate.Remove(buttonSetup.onClick, this.OnButtonSetupClicked);
            // Dropping the stored actions means the view no longer keeps references to the model's
            // callbacks.
            onButtonCancel = null;
            onButtonDecision = null;
            onButtonSetup = null;
        }

        /// <summary>
        /// 毎フレーム
        /// </summary>
        void Update()
        {

        }

    }
}
