/*
 * Builds the stage-selection list and its detail panel from the rows of Model.stageList. Show
 * counts the enabled rows and adds a button prefab under the scroll grid for each enabled row that
 * has no button of that name yet. It also fills three parallel lists (key, name, description) with
 * one entry per row, so a row's position is its stage id. Each new button calls
 * OnTouch_StageButton with that id, which refreshes the detail panel and sends
 * OnTouch_CourseButton to the Model's callback object. The Start, Return and machine-tab buttons
 * forward to Model actions stored in Show.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace UI
{
    public class UIStageSelectView : UIView
    {
        public class Model
        {
            /// <summary>
            /// Each row holds an integer flag at [0] (1 means shown), the stage key used as button
            /// name and in sprite names at [1], the name text key at [2] and the description text
            /// key at [3].
            /// </summary>
            public List<List<string>> stageList = null;
            public Action onButtonTabMachineClicked = null;
            public Action onButtonStartClicked = null;
            public Action onButtonReturnClicked = null;
            /// <summary>
            /// Receives OnTouch_CourseButton through SendMessage whenever a stage is touched.
            /// </summary>
            public MonoBehaviour callback = null;
        };

        private MonoBehaviour callback;

        /// <summary>
        /// Replaced in Awake. Button images are named "But" plus the stage key, and detail images
        /// "Des" plus the stage key.
        /// </summary>
        public SpriteLoader spriteLoader4itemAtlas;

        /// <summary>
        /// Parallel lists indexed by stage id, which is the row's position in stageList.
        /// </summary>
        private List<string> stageNum = new List<string>();
        private List<string> stageName = new List<string>();
        private List<string> stageDescription = new List<string>();

        private UI2DSprite MapImg;
        private GameObject StageSelectObj;

        private UIButton buttonTabMachine;
        private UIButton buttonStart;
        private UIButton buttonReturn;

        private UIWrapContent wrapContent;

        /// <summary>
        /// Count of rows flagged 1. It sets the wrap item size and decides whether stage buttons
        /// can drag the scroll view.
        /// </summary>
        private int dragCount = 0;
        private bool dragBool = false;

        private Action onButtonTabMachine = null;
        private Action onButtonStart = null;
        private Action onButtonReturn = null;

        private CompositeDisposable disposables = null;

        public override void Show(object[] input)
        {
            bool isTabAlive = this.transform.Find("TabStageFrame/ScrollView/Grid").childCount > 0;

            Model model = input[0] as Model;

            disposables = new CompositeDisposable();

            callback = model.callback;

            int stageNo = 0;
            // int.Parse throws on a flag that is not an integer.
            foreach (var m in model.stageList)
            {

                if (int.Parse(m[0]) == 1)
                {
                    dragCount++;
                }
            }
            if (dragCount == 1)
            {
                wrapContent.itemSize = 0;
            }

            // Rebuilt on each Show so the indexes match the current stageList.
            stageNum.Clear();
            stageName.Clear();
            stageDescription.Clear();

            foreach (List<string> row in model.stageList)
            {
                if (int.Parse(row[0]) == 1)
                {
                    var rootObj = this.transform.Find("TabStageFrame/ScrollView/Grid/" + row[1]);

                    // タブ生存時に再度UIViewが呼び出されたら、再度生成は行わない(2重生成防止用)
                    if (rootObj != null)
                    {
                        // An existing button keeps the image, label and click id it got earlier;
                        // only the lists are refilled. stageNo is advanced here because continue
                        // skips the increment at the end of the loop.
                        stageNum.Add(row[1]);
                        stageName.Add(row[2]);
                        stageDescription.Add(row[3]);
                        stageNo++;
                        continue;
                    }

                    // The clone is parented under the grid and then given the prefab's local
                    // position and scale.
                    var Button = UnityEngine.Object.Instantiate<GameObject>(StageSelectObj);
                    Button.name = row[1];
                    Button.transform.parent = this.transform.Find("TabStageFrame/ScrollView/Grid");
                    Button.transform.localPosition = StageSelectObj.transform.localPosition;
                    Button.transform.localScale = StageSelectObj.transform.localScale;

                    this.transform.Find("TabStageFrame/ScrollView/Grid/" + row[1] + "/ButtonStageImg").GetComponent<UI2DSprite>().sprite2D
                        = spriteLoader4itemAtlas.GetSprite("But" + row[1]);
                    this.transform.Find("TabStageFrame/ScrollView/Grid/" + row[1] + "/Label").GetComponent<UILabel>().text
                        = LocalizedDataManager.GetText(row[2]);

                    // Stage buttons forward drags to the scroll view only when at least three
                    // stages are enabled; with two, the list stays still.
                    dragBool = (dragCount >= 3) ? true : false;
                    this.transform.Find("TabStageFrame/ScrollView/Grid/" + row[1] + "/ButtonStageImg").GetComponent<UIDragScrollView>().enabled = dragBool;

                    UIButton stageButton = this.transform.Find("TabStageFrame/ScrollView/Grid/" + row[1] + "/ButtonStageImg").GetComponent<UIButton>();

                    // Added only if the button has no click delegate yet. It calls
                    // OnTouch_StageButton by name with this row's stageNo, so the third row gets
                    // id 2 even when an earlier row is disabled.
                    if (stageButton.onClick.Count == 0)
                    {
                        var delegate1 = new EventDelegate(this, "OnTouch_StageButton");
                        delegate1.parameters[0].value = stageNo;
                        stageButton.onClick.Add(delegate1);
                    }

                    stageNum.Add(row[1]);
                    stageName.Add(row[2]);
                    stageDescription.Add(row[3]);

                }
                else
                {
                    // Disabled rows still take a slot, so later ids stay aligned with row
                    // positions.
                    stageNum.Add(string.Empty);
                    stageName.Add(string.Empty);
                    stageDescription.Add(string.Empty);
                }

                stageNo++;
            }

            onButtonTabMachine = model.onButtonTabMachineClicked;
            onButtonStart = model.onButtonStartClicked;
            onButtonReturn = model.onButtonReturnClicked;

            // Sorts and repositions the grid after the new children are added.
            wrapContent.SortBasedOnScrollMovement();
            this.transform.Find("TabStageFrame/ScrollView/Grid").GetComponent<UIGrid>().Reposition();

            // Levels 2 and 3 preselect ids 5 and 6, which also notifies the callback. Any other
            // level only shows id 0 in the detail panel without notifying it.
            if (GlobalData.Instance.SimplifiedGameLevel == 2)
            {
                OnTouch_StageButton(5);
            }
            else if (GlobalData.Instance.SimplifiedGameLevel == 3)
            {
                OnTouch_StageButton(6);
            }
            else
            {
                UpdateDetailPanel(0);
            }
        }

        /// <summary>
        /// inStageID must be below the number of stageList rows, since it indexes all three lists.
        /// </summary>
        private void UpdateDetailPanel(int inStageID)
        {
            MapImg.GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("Des" + stageNum[inStageID]);

            this.transform.Find("MoreDetail/LabelName").GetComponent<UILabel>().text
                = LocalizedDataManager.GetText(stageName[inStageID]);

            this.transform.Find("MoreDetail/LabelDescription").GetComponent<UILabel>().text
                = LocalizedDataManager.GetText(stageDescription[inStageID]);
        }

        public void OnTouch_StageButton(int inStageID)
        {
            UpdateDetailPanel(inStageID);

            // Unity's SendMessage calls the method on every component of the callback's GameObject
            // that defines it.
            callback.SendMessage("OnTouch_CourseButton", inStageID);
        }



        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public void OnButtonTabMachineClicked()
        {
            onButtonTabMachine();
        }

        public void OnButtonStartClicked()
        {
            onButtonStart();
        }

        public void OnButtonReturnClicked()
        {
            onButtonReturn();
        }

        void Awake()
        {
            // The prefab is cloned once for each new stage button in Show.
            StageSelectObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UIButtonStageSelect");

            spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/StageSelect/");

            MapImg = transform.Find("MoreDetail/MapImgPanel/MapImg").GetComponent<UI2DSprite>();
            wrapContent = transform.Find("TabStageFrame/ScrollView/Grid").GetComponent<UIWrapContent>();
            buttonTabMachine = transform.Find("TabStageFrame/TabMachine/ButtonBg").GetComponent<UIButton>();
            buttonStart = transform.Find("ButtonStart").GetComponent<UIButton>();
            buttonReturn = transform.Find("ButtonReturn").GetComponent<UIButton>();

            // The stage buttons themselves are wired in Show, not here.
            EventDelegate.Add(buttonTabMachine.onClick, OnButtonTabMachineClicked);
            EventDelegate.Add(buttonStart.onClick, OnButtonStartClicked);
            EventDelegate.Add(buttonReturn.onClick, OnButtonReturnClicked);
        }

        void OnDestroy()
        {
            EventDelegate.Remove(buttonTabMachine.onClick, OnButtonTabMachineClicked);
            EventDelegate.Remove(buttonStart.onClick, OnButtonStartClicked);
            EventDelegate.Remove(buttonReturn.onClick, OnButtonReturnClicked);

            onButtonTabMachine = null;
            onButtonStart = null;
            onButtonReturn = null;
        }
    }
}
