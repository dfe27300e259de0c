using System.Collections.Generic;
using System;
using UniRx;
using UnityEngine;


namespace UI
{
    /// <summary>
    /// Shows the room list as one cloned button row per room name.
    /// </summary>
    public class UIGuestListView : UIView
    {

        /// <summary>
        /// アイテムアトラス
        /// </summary>
        public SpriteLoader spriteLoader4itemAtlas;

        /// <summary>
        /// 部屋リスト一行
        /// </summary>
        private GameObject RoomSelectObj;
        /// <summary>
        /// 決定ボタン
        /// </summary>
        private UIButton buttonDecision;
        /// <summary>
        /// キャンセルボタン
        /// </summary>
        private UIButton buttonCancel;
        /// <summary>
        /// 設定ボタン
        /// </summary>
        private UIButton buttonSetup;
        /// <summary>
        /// 決定ボタンクリック時のコールバック
        /// </summary>
        private Action onButtonDecision;
        /// <summary>
        /// キャンセルボタンクリック時のコールバック
        /// </summary>
        private Action onButtonCancel;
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
        /// モデル
        /// </summary>
        public class Model
        {
            /// <summary>
            /// Each name becomes one row; an empty list gives no rows, and a null list throws in
            /// Show.
            /// </summary>
            public List<string> roomList;
            /// <summary>
            /// 決定ボタン押下時のアクション
            /// </summary>
            public Action onButtonDecisionClicked;
            /// <summary>
            /// キャンセルボタン押下時のアクション
            /// </summary>
            public Action onButtonCancelClicked;
            /// <summary>
            /// 設定ボタン押下時のアクション
            /// </summary>
            public Action onButtonSetupClicked;
        }


        #region ビューメソッド

        /// <summary>
        /// サブUIの表示を行う(オーバーライドメソッド)
        /// </summary>
        /// <param name="input">引数群</param>
        override public void Show(params object[] input)
        {
            // 引数を取得
            var model = input[0] as Model;

            // このViewが破棄された時に、まとめて購読解除できるようにしておく
            disposables = new CompositeDisposable();

            // ルーム一覧を出力
            int count = 0;
            // Rows from an earlier Show are removed first, so showing the view again does not
            // repeat the list.
            foreach (Transform oldRow in transform.Find("RoomList/ScrollView/Grid"))
            {
                Destroy(oldRow.gameObject);
            }
            foreach (string roomName in model.roomList)
            {
                GameObject sourse = Instantiate(RoomSelectObj);
                // The number in the name makes each row unique; the Find below searches inside
                // this row for its own label.
                sourse.name = "Room" + (count++);
                // The parent is set before the local position and scale, so the copied prefab
                // values apply inside the grid.
                sourse.transform.parent = transform.Find("RoomList/ScrollView/Grid");
                sourse.transform.localPosition = RoomSelectObj.transform.localPosition;
                sourse.transform.localScale = RoomSelectObj.transform.localScale;
                sourse.transform.Find("Button/Label").GetComponent<UILabel>().text = roomName;
            }

            // コールバックをプロパティで共有する
            // 決定ボタン押下時のアクション呼び出し用
            onButtonDecision = model.onButtonDecisionClicked;
            // キャンセルボタン押下時のアクション呼び出し用
            onButtonCancel = model.onButtonCancelClicked;
            // 設定ボタン押下時のアクション呼び出し用
            onButtonSetup = model.onButtonSetupClicked;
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

        public void OnButtonDecisionClicked()
        {
            // Throws a NullReferenceException if clicked before Show or after OnDestroy.
            onButtonDecision();

        }

        public void OnButtonCancelClicked()
        {
            // Throws a NullReferenceException if clicked before Show or after OnDestroy.
            onButtonCancel();
        }

        public void OnButtonSetupClicked()
        {
            // Throws a NullReferenceException if clicked before Show or after OnDestroy.
            onButtonSetup();
        }

        #endregion

        #region MonoBehaviour

        private void Awake()
        {
            // The row template is loaded once here; Show clones it for each room.
            RoomSelectObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UIButtonGuestRoomSelect");
            spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/StageSelectAtlas");
            buttonDecision = transform.Find("ButtonDecision").GetComponent<UIButton>();
            buttonCancel = transform.Find("ButtonCancel").GetComponent<UIButton>();
            buttonSetup = transform.Find("ButtonSet").GetComponent<UIButton>();

            EventDelegate.Add(buttonDecision.onClick, this.OnButtonDecisionClicked);
            EventDelegate.Add(buttonSetup.onClick, this.OnButtonSetupClicked);
            EventDelegate.Add(buttonCancel.onClick, this.OnButtonCancelClicked);
        }


        /// <summary>
        /// UIView自身が破棄される時
        /// </summary>
        void OnDestroy()
        {
            // Removes the same method references that Awake added.
            EventDelegate.Remove(buttonDecision.onClick, this.OnButtonDecisionClicked);
            EventDelegate.Remove(buttonCancel.onClick, this.OnButtonCancelClicked);
            EventDelegate.Remove(buttonSetup.onClick, this.OnButtonSetupClicked);
            onButtonDecision = null;
            onButtonCancel = null;
            onButtonSetup = null;
        }

        /// <summary>
        /// 毎フレーム
        /// </summary>
        void Update()
        {

        }

        #endregion
    }
}
