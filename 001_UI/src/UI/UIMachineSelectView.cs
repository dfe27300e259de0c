/*
 * Runs the machine-select screen. Show creates or reuses one button under the scroll grid for each
 * MachineList entry, sets its sprite, name label, drag setting and click delegate, and caches its
 * stats in machineParaArray by machine id. Clicking a machine calls OnTouch_MachineButton with
 * that id. That method refills the detail labels from the cache and passes the id to the Model's
 * callback object with SendMessage. Item spacing depends on how many machines are listed, and a
 * single machine gets a placeholder item next to it. After layout, GlobalData corrects the current
 * machine, and the details for iMachineType are shown.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json.Linq;

namespace UI
{
	public class UIMachineSelectView : UIView
	{
		public class Model
		{
			/// <summary>
			/// In each entry, index 0 is the numeric id, also used as the button name and as the
			/// cache row. Indices 1 to 6 are star counts, index 7 is the name's localization key,
			/// and index 8 is stored in cache column 7.
			/// </summary>
			public List<List<string>> MachineList;
			public System.Action onButtonTabStageClicked;
			public System.Action onButtonStartClicked;
			public System.Action onButtonReturnClicked;
			/// <summary>
			/// Receives SendMessage("OnTouch_MachineButton", id) whenever a machine button is
			/// clicked.
			/// </summary>
			public UnityEngine.MonoBehaviour callback;
		}

		private UnityEngine.MonoBehaviour callback;

		public SpriteLoader spriteLoader4itemAtlas;
		private UILabel machineNameLabel;
		private UILabel machineParaLabel1;
		private UILabel machineParaLabel2;
		private UILabel machineParaLabel3;
		private UILabel machineParaLabel4;
		private UILabel machineParaLabel5;
		private UILabel machineParaLabel6;
		private UIWrapContent itemWarp;
		private UIScrollView itemScrollView;
        private GameObject machineSelectObj;
        private GameObject machineSelectDObj;
        /// <summary>
        /// Rows are machine ids, so an id outside 0 to 8 throws IndexOutOfRangeException. Column 0
        /// holds the localized name, columns 1 to 6 the star counts and column 7 entry index 8.
        /// </summary>
        private string[,] machineParaArray = new string[9, 9];
		private UIButton buttonTabStage;
		private UIButton buttonStart;
		private UIButton buttonReturn;
		private System.Action onButtonTabStage;
		private System.Action onButtonStart;
		private System.Action onButtonReturn;
		private UniRx.CompositeDisposable disposables;

		private bool cacheExitButtonEnabled;
		private bool cacheSetupButtonEnabled;

		public override void Show (object[] input)
		{

			var _Model = input [0] as Model;
			callback = _Model.callback;

			disposables = new UniRx.CompositeDisposable ();

			// Five machines get a spacing of 120, seven get 115, and any other count gets 100.
			if (_Model.MachineList.Count == 5)
            {
                itemWarp.itemSize = 120;
            }
            else if (_Model.MachineList.Count == 7)
            {
                itemWarp.itemSize = 115;
            }
            else
            {
                itemWarp.itemSize = 100;
            }

            // Removes the placeholder from an earlier Show. DestroyImmediate removes it at once,
            // so the Reposition later in this call does not count it.
            Transform _MDetail = transform.Find("TabMachineFrame/ScrollView/Grid/UIButtonMachineSelectD");
            if(_MDetail != null)
            {
                NGUITools.DestroyImmediate(_MDetail.gameObject);
            }

            foreach (var _MachineList in _Model.MachineList)
			{
                // Buttons are reused across Show calls by their id name. Buttons whose ids are
                // missing from the current list are left in place.
                if(transform.Find("TabMachineFrame/ScrollView/Grid/" + _MachineList[0]) == null)
                {
                    var _Go = NGUITools.AddChild(transform.Find("TabMachineFrame/ScrollView/Grid").gameObject, machineSelectObj);
                    _Go.name = _MachineList[0];
                }
                                
                UI2DSprite _UIMachineImg = transform.Find("TabMachineFrame/ScrollView/Grid/" + _MachineList[0] + "/Img").GetComponent<UI2DSprite>();
                _UIMachineImg.sprite2D = spriteLoader4itemAtlas.GetSprite("Machine" + _MachineList[0]);

                transform.Find("TabMachineFrame/ScrollView/Grid/" + _MachineList[0] + "/Label").GetComponent<UILabel>().text = LocalizedDataManager.GetText(_MachineList[7]);

                UIButton _MachineButtonAB = transform.Find("TabMachineFrame/ScrollView/Grid/" + _MachineList[0] + "/ButtonBg").GetComponent<UIButton>();
                // With fewer than five machines, dragging on a button no longer scrolls the view.
                if (_Model.MachineList.Count < 5)
                {
                    GameObject.Find("TabMachineFrame/ScrollView/Grid/" + _MachineList[0] + "/ButtonBg").GetComponent<UIDragScrollView>().enabled = false;
                }
                else
                {
                    GameObject.Find("TabMachineFrame/ScrollView/Grid/" + _MachineList[0] + "/ButtonBg").GetComponent<UIDragScrollView>().enabled = true;
                }

                // Because buttons are reused, this check stops a second delegate from being added
                // on every Show. The delegate finds OnTouch_MachineButton by name and passes the
                // id fixed here as its int argument.
                if (_MachineButtonAB.onClick.Count == 0)
                {
                    EventDelegate _Event = new EventDelegate(this, "OnTouch_MachineButton");
                    _Event.parameters[0].value = Convert.ToInt32(_MachineList[0]);
                    _MachineButtonAB.onClick.Add(_Event);
                }

                machineParaArray[Convert.ToInt32(_MachineList[0]), 0] = LocalizedDataManager.GetText(_MachineList[7]);
                machineParaArray[Convert.ToInt32(_MachineList[0]), 7] = _MachineList[8];
                machineParaArray[Convert.ToInt32(_MachineList[0]), 1] = _MachineList[1];
                machineParaArray[Convert.ToInt32(_MachineList[0]), 2] = _MachineList[2];
                machineParaArray[Convert.ToInt32(_MachineList[0]), 3] = _MachineList[3];
                machineParaArray[Convert.ToInt32(_MachineList[0]), 4] = _MachineList[4];
                machineParaArray[Convert.ToInt32(_MachineList[0]), 5] = _MachineList[5];
                machineParaArray[Convert.ToInt32(_MachineList[0]), 6] = _MachineList[6];
            }

            //ダミー枠
            if (_Model.MachineList.Count == 1)
            {
                // With a single machine, a placeholder item is added beside it.
                NGUITools.AddChild(transform.Find("TabMachineFrame/ScrollView/Grid").gameObject, machineSelectDObj);
            }

            onButtonTabStage = _Model.onButtonTabStageClicked;
			onButtonStart = _Model.onButtonStartClicked;
			onButtonReturn = _Model.onButtonReturnClicked;

			itemWarp.SortBasedOnScrollMovement ();
            transform.Find("TabMachineFrame/ScrollView/Grid").GetComponent<UIGrid>().Reposition();

            if (_Model.MachineList.Count == 1)
            {
                // With one machine, the scroll view is set back to its start position.
                itemScrollView.SetDragAmount(0, 0, false);
            }


            // This runs before iMachineType is read, so that the id points at a row filled above.
            // For a row never filled, the labels get null and StarStringChenge would receive null.
            GlobalData.Instance.CorrectCurrentMachineAndColorIfNotHave();
            UpdateMachineParamText(GlobalData.Instance.iMachineType);
		}

        private void UpdateMachineParamText(int inMachineID)
        {
            machineNameLabel.text = machineParaArray[inMachineID, 0];
            machineParaLabel1.text = StarStringChenge(machineParaArray[inMachineID, 1]);
            machineParaLabel2.text = StarStringChenge(machineParaArray[inMachineID, 2]);
            machineParaLabel3.text = StarStringChenge(machineParaArray[inMachineID, 3]);
            machineParaLabel4.text = StarStringChenge(machineParaArray[inMachineID, 4]);
            machineParaLabel5.text = StarStringChenge(machineParaArray[inMachineID, 5]);
            machineParaLabel6.text = StarStringChenge(machineParaArray[inMachineID, 6]);
        }

        /// <summary>
        /// Invoked through the EventDelegate added in Show, with the id of the button that was
        /// clicked.
        /// </summary>
        public void OnTouch_MachineButton(int inMachineID)
        {
            UpdateMachineParamText(inMachineID);
                 
            // callback is taken from the Model in Show.
            callback.SendMessage("OnTouch_MachineButton", inMachineID);
        }

        /// <summary>
        /// Builds one ★ per unit, so "3" gives "★★★" and "0" or a negative value gives an empty
        /// string. Non-numeric text throws FormatException, and null throws ArgumentNullException.
        /// </summary>
        public string StarStringChenge(string para)
        {
            string stars = string.Empty;

            for (int i = 1; i <= int.Parse(para); i++)
            {
                stars += "★";
            }

            return stars;
        }

		public override void Hide ()
		{
			// Show adds nothing to disposables, so this disposes an empty set.
			disposables.SafeDispose ();
		}

		public override void OnLock()
		{
		}

		public override void OnUnLock()
		{
		}

		public void OnButtonTabStageClicked ()
		{
			onButtonTabStage ();
		}

		public void OnButtonStartClicked ()
		{
			onButtonStart ();
		}

		public void OnButtonReturnClicked ()
		{
			onButtonReturn ();
		}

		#region UnityEvent

		private void Awake ()
		{
            machineSelectObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UIButtonMachineSelect");
            machineSelectDObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UIButtonMachineSelectD");

            // Supplies the "Machine" + id sprites set on each button in Show.
            spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/MachineSelecAtlas");

            buttonTabStage = transform.Find ("TabMachineFrame/TabStage/ButtonBg").GetComponent<UIButton>();
            buttonStart = transform.Find ("ButtonStart").GetComponent<UIButton> ();
			buttonReturn = transform.Find("ButtonReturn").GetComponent<UIButton>();

            machineNameLabel = transform.Find("MoreDetail/LabelName").GetComponent<UILabel>();
            machineParaLabel1 = transform.Find("MoreDetail/LabelStatusPara1").GetComponent<UILabel>();
            machineParaLabel2 = transform.Find("MoreDetail/LabelStatusPara2").GetComponent<UILabel>();
            machineParaLabel3 = transform.Find("MoreDetail/LabelStatusPara3").GetComponent<UILabel>();
            machineParaLabel4 = transform.Find("MoreDetail/LabelStatusPara4").GetComponent<UILabel>();
            machineParaLabel5 = transform.Find("MoreDetail/LabelStatusPara5").GetComponent<UILabel>();
            machineParaLabel6 = transform.Find("MoreDetail/LabelStatusPara6").GetComponent<UILabel>();

            itemWarp = transform.Find ("TabMachineFrame/ScrollView/Grid").GetComponent<UIWrapContent> ();
            itemScrollView = transform.Find("TabMachineFrame/ScrollView").GetComponent<UIScrollView>();

            EventDelegate.Add(buttonTabStage.onClick, OnButtonTabStageClicked);
            EventDelegate.Add (buttonStart.onClick, 	OnButtonStartClicked);
			EventDelegate.Add (buttonReturn.onClick, 	OnButtonReturnClicked);
		}

		/// <summary>
		/// Only the three fixed buttons are unhooked here. The delegates on machine buttons and the
		/// callback reference are left as they are.
		/// </summary>
		private void OnDestroy ()
		{
			EventDelegate.Remove (buttonTabStage.onClick, OnButtonTabStageClicked);
			EventDelegate.Remove (buttonStart.onClick, 	OnButtonStartClicked);
			EventDelegate.Remove (buttonReturn.onClick, OnButtonReturnClicked);

			onButtonTabStage = null;
			onButtonStart = null;
			onButtonReturn = null;
		}

		#endregion
	}
}
