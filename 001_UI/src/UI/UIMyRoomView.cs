/*
 * Shows the main room menu. Awake finds eight buttons and hooks six of them to handlers. Each
 * handler invokes an action that Show copies from the Model, so Show must run before any click.
 * Show also disables some buttons by GlobalData.iGameLevel: the shop below 2000, and host, guest
 * and free battle below 4000. Nothing here enables them again, so a button disabled in one Show
 * stays disabled in later Shows.
 */
using System;
using UnityEngine;

namespace UI
{
	public class UIMyRoomView : UIView
	{
		public class Model
		{
			public System.Action onButtonGuestClicked;
			public System.Action onButtonHostClicked;
			public System.Action onButtonStandaloneClicked;
			public System.Action onButtonGarageClicked;
			public System.Action onButtonSetupClicked;
			public System.Action onButtonHelpClicked;
		}

		public SpriteLoader spriteLoader4itemAtlas;
		private UIButton buttonGuest;
		private UIButton buttonHost;
		private UIButton buttonStandalone;
		private UIButton buttonGarage;
		private UIButton buttonSetup;
        private UIButton buttonFreeBattle;
        private UIButton buttonShop;
        private UIButton buttonHelp;
		private System.Action onButtonGuest;
		private System.Action onButtonHost;
		private System.Action onButtonStandalone;
		private System.Action onButtonGarage;
		private System.Action onButtonSetup;
		private System.Action onButtonHelp;
		private UniRx.CompositeDisposable disposables;

		private bool cacheExitButtonEnabled;
		private bool cacheSetupButtonEnabled;

		public override void Show (object[] input)
		{

			var _Model = input [0] as Model;

			disposables = new UniRx.CompositeDisposable ();

			onButtonGuest = _Model.onButtonGuestClicked;
			onButtonHost = _Model.onButtonHostClicked;
			onButtonStandalone = _Model.onButtonStandaloneClicked;
			onButtonGarage = _Model.onButtonGarageClicked;
			onButtonSetup = _Model.onButtonSetupClicked;
			onButtonHelp = _Model.onButtonHelpClicked;

            GlobalData _GlobalData = GlobalData.Instance;
            // At level 3000 only host, guest and free battle are disabled; at 1500 all four are.
            // Buttons above their threshold are left untouched, not enabled.
            if (_GlobalData.iGameLevel < 2000)
            {
                buttonShop.isEnabled = false;
            }
            if (_GlobalData.iGameLevel < 4000)
            {
                buttonHost.isEnabled = false;
                buttonGuest.isEnabled = false;
                buttonFreeBattle.isEnabled = false;
            }

		}

		public override void Hide ()
		{
			disposables.SafeDispose ();
		}

		public override void OnLock()
		{
		}

		public override void OnUnLock()
		{
		}

		/// <summary>
		/// Each handler calls its action without a null check, so a click before Show throws
		/// NullReferenceException.
		/// </summary>
		public void OnButtonGuestClicked ()
		{
			onButtonGuest ();
		}

		public void OnButtonHostClicked ()
		{
			onButtonHost ();
		}

		public void OnButtonStandaloneClicked ()
		{
			onButtonStandalone ();
		}

		public void OnButtonGarageClicked ()
		{
			onButtonGarage ();
		}

		public void OnButtonSetupClicked ()
		{
			onButtonSetup ();
		}

        public void OnButtonHelpClicked()
        {
            onButtonHelp();
        }

		#region UnityEvent

		private void Awake ()
		{
			spriteLoader4itemAtlas = new SpriteLoader ("AtlasOnRealTime/UIRTSysAtlas");

			// Buttons are found by fixed child names; if a name is missing, GetComponent is called
			// on null and throws.
			buttonGuest = transform.Find("Button1").GetComponent<UIButton>();
            buttonHost = transform.Find("Button2").GetComponent<UIButton>();
			buttonStandalone = transform.Find("Button3").GetComponent<UIButton>();
			buttonGarage = transform.Find("ButtonGarage").GetComponent<UIButton>();
			buttonSetup = transform.Find("ButtonSet").GetComponent<UIButton>();
            // Free battle and shop only have their enabled state set by Show. Awake adds no click
            // handler for them.
            buttonFreeBattle = transform.Find("Button_FreeBattle").GetComponent<UIButton>();
            buttonShop = transform.Find("ButtonShop").GetComponent<UIButton>();
            buttonHelp = transform.Find("ButtonHelp").GetComponent<UIButton>();

			EventDelegate.Add (buttonGuest.onClick, OnButtonGuestClicked);
			EventDelegate.Add (buttonHost.onClick, OnButtonHostClicked);
			EventDelegate.Add (buttonStandalone.onClick, OnButtonStandaloneClicked);
			EventDelegate.Add (buttonGarage.onClick, OnButtonGarageClicked);
			EventDelegate.Add (buttonSetup.onClick, OnButtonSetupClicked);
            EventDelegate.Add(buttonHelp.onClick, OnButtonHelpClicked);
		}

		/// <summary>
		/// Unhooks the six handlers added in Awake and clears their actions.
		/// </summary>
		private void OnDestroy ()
		{
			EventDelegate.Remove (buttonGuest.onClick, OnButtonGuestClicked);
			EventDelegate.Remove (buttonHost.onClick, OnButtonHostClicked);
			EventDelegate.Remove (buttonStandalone.onClick, OnButtonStandaloneClicked);
			EventDelegate.Remove (buttonGarage.onClick, OnButtonGarageClicked);
			EventDelegate.Remove (buttonSetup.onClick, OnButtonSetupClicked);
            EventDelegate.Remove(buttonHelp.onClick, OnButtonHelpClicked);

			onButtonGuest = null;
			onButtonHost = null;
			onButtonStandalone = null;
			onButtonGarage = null;
			onButtonSetup = null;
            onButtonHelp = null;
		}

		#endregion
	}
}
