/*
 * Runs the guest room-decision screen by passing button presses on. Awake hooks the decision,
 * cancel and setup buttons to public handlers. Show takes the Model from its first argument and
 * stores its three actions, and each handler calls the matching stored action. Show also creates a
 * CompositeDisposable, which Hide disposes. Show must run before any click, because until then the
 * stored actions are null.
 */
using UniRx;
using UnityEngine;

namespace UI {
	/// <summary>
	/// ゲスト側プレイヤーの遊ぶ部屋を決める画面
	/// </summary>
	public class UIGuestView : UIView {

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
	    private System.Action onButtonDecision;
	    /// <summary>
	    /// キャンセルボタンクリック時のコールバック
	    /// </summary>
	    private System.Action onButtonCancel;
	    /// <summary>
	    /// 設定ボタンクリック時のコールバック
	    /// </summary>
	    private System.Action onButtonSetup;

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
	        public ReactiveProperty<string> roomNameProperty;
	        public ReactiveProperty<string> passwdProperty;
	        /// <summary>
	        /// 決定ボタン押下時のアクション
	        /// </summary>
	        public System.Action onButtonDecisionClicked;
	        /// <summary>
	        /// キャンセルボタン押下時のアクション
	        /// </summary>
	        public System.Action onButtonCancelClicked;
	        /// <summary>
	        /// 設定ボタン押下時のアクション
	        /// </summary>
	        public System.Action onButtonSetupClicked;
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
        #endregion

        #region 
        
        /// <summary>
        /// Calls the decision action stored by the latest Show. The field is null before Show and
        /// after OnDestroy, so a click at those times throws NullReferenceException.
        /// </summary>
        public void OnButtonDecisionClicked()
        {
            onButtonDecision();
            
        }

        /// <summary>
        /// Calls the cancel action from the latest Model. It follows the same null rule as the
        /// decision handler.
        /// </summary>
        public void OnButtonCancelClicked()
        {
            onButtonCancel();
        }

        /// <summary>
        /// Calls the setup action from the latest Model. A new Show replaces it.
        /// </summary>
        public void OnButtonSetupClicked()
        {
            onButtonSetup();
        }

		#endregion

		#region MonoBehaviour

		/// <summary>
		/// Sceneの初期化完了時に呼ばれる
		/// </summary>
		void Awake()
        {
            // Child names must match exactly; the setup button is found under ButtonSet. A missing
            // child makes the GetComponent call on null throw.
            buttonDecision = transform.Find("ButtonDecision").GetComponent<UIButton>();
            buttonCancel = transform.Find("ButtonCancel").GetComponent<UIButton>();
            buttonSetup = transform.Find("ButtonSet").GetComponent<UIButton>();
            
            // Each button gets its own handler, so the order of these registrations does not
            // change behavior.
            EventDelegate.Add(buttonDecision.onClick, this.OnButtonDecisionClicked);
            EventDelegate.Add(buttonSetup.onClick, this.OnButtonSetupClicked);
            EventDelegate.Add(buttonCancel.onClick, this.OnButtonCancelClicked);
		}

		/// <summary>
		/// UIView自身が破棄される時
		/// </summary>
		void OnDestroy()
        {
            // Removes exactly the delegates added in Awake, so the buttons no longer call into
            // this destroyed view.
            EventDelegate.Remove(buttonDecision.onClick, this.OnButtonDecisionClicked);
            EventDelegate.Remove(buttonCancel.onClick, this.OnButtonCancelClicked);
            EventDelegate.Remove(buttonSetup.onClick, this.OnButtonSetupClicked);
            // Clearing the actions means this view no longer holds the model's callbacks.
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
