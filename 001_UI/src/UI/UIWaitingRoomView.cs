/*
 * Shows a waiting-room screen: a countdown label bound to the model's wait time, a grid with one
 * panel per machine entry, and return and start buttons that forward to model callbacks. Show
 * picks the grid layout from the number of entries, builds the panels once with CreateUIPanel, and
 * fills their labels with UpdateShow. Each machine entry is a list of strings; items 0 to 2 are
 * read as a host flag, a game-mode flag and text placed after the player number. Update drifts two
 * flag objects diagonally by 5 units per frame and wraps them back at fixed bounds.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace UI
{
    public class UIWaitingRoomView : UIView
    {
        public class Model
        {
            public ReactiveProperty<float> waitTimeProperty;
            public List<List<string>> MachineList;
            public Action onButtonReturnClicked;
            public Action onButtonStartClicked;
        }

        /// <summary>
        /// Per-panel layout flag read with a 1-based index by UpdateShow, so entry 0 is never read.
        /// A value of 1 puts the player and mode text in the bottom labels; any other value puts
        /// them in the top labels.
        /// </summary>
        private int[] labelPosYArray = new int[9];

        public override void Show(object[] input)
        {
            // Each Show gets a fresh CompositeDisposable, and Hide disposes it, which ends the
            // wait-time subscription.
            disposables = new CompositeDisposable();

            var model = input[0] as Model;

            model.waitTimeProperty
                .Subscribe(wt =>
                {
                    waitTime.text = TimeHMS(wt);
                })
                .AddTo(disposables);

            // If panels exist from an earlier Show, the method returns here. Layout, panels,
            // labels and the stored button callbacks then stay as they were, and only the
            // wait-time subscription is renewed.
            if (transform.Find("ScrollView/Grid").childCount > 0) return;

            // Half the entry count, rounded up and clamped to 2..4 columns. For example, 1 entry
            // gives 0.5, rounded to 1 and raised to 2; 5 entries give 3; 9 entries give 4.5,
            // rounded to 5 and capped at 4.
            columns = model.MachineList.Count / 2.0f;
            columns = Mathf.CeilToInt(columns);
            columns = columns <= 1 ? 2 : columns;
            columns = columns >= 4+1 ? 4 : columns;

            machineWaitGrid.maxPerLine = (Int32)columns;
            {
                switch ((Int32)columns)
                {
                    case 4:
                        machineWaitGrid.cellWidth = 325f;
                        labelPosYArray = new int[] { -1, 1, 1, 1, 1, 0, 0, 0, 0 };
                        // Four columns use the eight-panel prefab variant with a narrower cell;
                        // other counts share the standard prefab.
                        machineWindowtObj = machineWaitObj8;
                        break;
                    case 3:
                        machineWaitGrid.cellWidth = 436f;
                        labelPosYArray = new int[] { -1, 1, 1, 1, 0, 0, 0 };
                        machineWindowtObj = machineWaitObj;
                        break;
                    default:
                        machineWaitGrid.cellWidth = 650f;
                        labelPosYArray = new int[] { -1, 1, 1, 0, 0 };
                        machineWindowtObj = machineWaitObj;
                        break;
                }
            }

            // CreateUIPanel has to run first, because UpdateShow finds panels by index in
            // uiPlayerPanelList and by the names CreateUIPanel gives them.
            CreateUIPanel(model.MachineList);
            UpdateShow(model.MachineList);

            onButtonReturn = model.onButtonReturnClicked;
            onButtonStart = model.onButtonStartClicked;
        }

        /// <summary>
        /// Instantiates one panel per machine entry under the grid and appends it to
        /// uiPlayerPanelList in entry order; the entries' contents are not read here.
        /// </summary>
        private void CreateUIPanel(List<List<string>> i_MachineList)
        {
            var strTest = "ScrollView/Grid";
            int i = 0;
            foreach (var MLists in i_MachineList)
            {
                i++;
                var UIWindow = UnityEngine.Object.Instantiate(machineWindowtObj);
                // Names are "test" plus a counter starting at 1. UpdateShow builds its Find paths
                // from these names.
                UIWindow.name = "test" + i.ToString();
                UIWindow.transform.parent = transform.Find(strTest);
                // Assigning parent keeps the world transform, so the prefab's local position and a
                // unit scale are applied again afterwards.
                UIWindow.transform.localPosition = machineWindowtObj.transform.localPosition;
                UIWindow.transform.localScale = new Vector3(1f, 1f, 1f);

                uiPlayerPanelList.Add(UIWindow);
            }
        }

        public void UpdateShow(List<List<string>> i_MachineList)
        {
            var strTest = "ScrollView/Grid";
            int i = 0;
            foreach (var MLists in i_MachineList)
            {
                var machine = uiPlayerPanelList[i];
                // i is incremented before it is used below, so the layout lookup and the player
                // number are 1-based: the first entry reads labelPosYArray[1] and shows "Player
                // 01".
                i++;
                if (machine == null) continue;

                //チャレンジ
                
                transform.Find(strTest + "/" + machine.name + "/LabelHost").GetComponent<UILabel>().text ="";
                // The host label is cleared first and filled only when item 0 parses to 1.
                // int.Parse throws on non-numeric text.
                if (int.Parse(MLists[0]) == 1)
                    transform.Find(strTest + "/" + machine.name + "/LabelHost").GetComponent<UILabel>().text = LocalizedDataManager.GetText("sys64"); // チャレンジ

                //gamemode
                string gamemode = int.Parse(MLists[1]) == 0 ?
                    LocalizedDataManager.GetText("sys65") : //デイトレード
                    LocalizedDataManager.GetText("sys66"); //SWING

                // playLabelArray holds, in order: UpLabel player, BottomLabel player, UpLabel
                // wait, BottomLabel wait. For example, with flag 1 the player text and the mode go
                // to the bottom labels, and the top labels are set to empty.
                if (labelPosYArray[i] == 1)
                {
                    playLabelArray = new string[] { string.Empty, "Player 0" + i.ToString() +"/" + MLists[2], string.Empty, gamemode };
                }
                else
                {
                    playLabelArray = new string[] { "Player 0" + i.ToString() +"/" + MLists[2], string.Empty, gamemode, string.Empty };
                }

                transform.Find(strTest + "/" + machine.name + "/UpLabel/LabelWait").GetComponent<UILabel>().text = playLabelArray[2];
                transform.Find(strTest + "/" + machine.name + "/BottomLabel/LabelWait").GetComponent<UILabel>().text = playLabelArray[3];
                transform.Find(strTest + "/" + machine.name + "/UpLabel/LabelPlayer").GetComponent<UILabel>().text = playLabelArray[0];
                transform.Find(strTest + "/" + machine.name + "/BottomLabel/LabelPlayer").GetComponent<UILabel>().text = playLabelArray[1];

            }
        }

        public override void Hide()
        {
            disposables.SafeDispose();
        }

        float columns;
        UILabel waitTime;
        GameObject machineFbx;

        GameObject machineWaitObj;
        GameObject machineWaitObj8;

        GameObject machineFbxObj;
        Animator machineAnimator;
        UIGrid machineWaitGrid;
        GameObject machineWindowtObj;

        GameObject flagW;
        GameObject flagH;

        Vector3 flagWVec3;
        Vector3 flagHVec3;

        UIButton buttonReturn;
        UIButton buttonStart;

        Action onButtonReturn;
        Action onButtonStart;

        CompositeDisposable disposables;

        bool cacheExitButtonEnabled;
        bool cacheSetupButtonEnabled;

        private List<GameObject> uiPlayerPanelList = new List<GameObject>();

        private string[] playLabelArray = new string[] { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };

        public void OnButtonReturnClicked()
        {
            onButtonReturn();
        }

        public void OnButtonStartClicked()
        {
            onButtonStart();
        }

        /// <summary>
        /// Returns minutes and seconds of the remainder after whole hours; the hour part is
        /// computed but not shown. For example, 3725 s leaves 125 s, which is 2 min 5 s, giving
        /// "02:05".
        /// </summary>
        public string TimeHMS(float ss)
        {
            float hh = ss / 3600f;
            ss %= 3600f;
            float mm = ss / 60f;
            ss %= 60f;
            float s = ss;
            return (((int)mm).ToString("00") + ":" + ((int)s).ToString("00"));
        }

        void Awake()
        {
            machineWaitObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UIMachineWaiting");
            machineWaitObj8 = Resources.Load<GameObject>("Prefabs/UI/SubUI/UIMachineWaiting8");

            machineWaitGrid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            waitTime = transform.Find("FrontUIPanel/Countdown/LabelTime").GetComponent<UILabel>();

            buttonReturn = transform.Find("FrontUIPanel/ButtonReturn").GetComponent<UIButton>();
            buttonStart = transform.Find("FrontUIPanel/ButtonStart").GetComponent<UIButton>();

            // The flags are found by a scene-wide path, not under this view's transform.
            flagW = GameObject.Find("Flags/FlagW");
            flagH = GameObject.Find("Flags/FlagH");

            EventDelegate.Add(buttonStart.onClick, OnButtonStartClicked);
            EventDelegate.Add(buttonReturn.onClick, OnButtonReturnClicked);
        }

        void OnDestroy()
        {
            EventDelegate.Remove(buttonReturn.onClick, OnButtonReturnClicked);
            EventDelegate.Remove(buttonStart.onClick, OnButtonStartClicked);

            onButtonReturn = null;
            onButtonStart = null;
        }

        void Update()
        {
            // FlagW moves +5 on x and y each frame and jumps back to a lower reset value once it
            // passes the upper bound; FlagH does the reverse, moving −5 and jumping back up. In
            // the ternaries the += or -= both updates the field and supplies the value, so the
            // result is the same.
            flagWVec3 = flagW.transform.localPosition;
            flagWVec3.x = 27842f < flagWVec3.x ? 10551f : flagWVec3.x += 5;
            flagWVec3.y = 50654f < flagWVec3.y ? 40127f : flagWVec3.y += 5;
            flagW.transform.localPosition = flagWVec3;

            flagHVec3 = flagH.transform.localPosition;
            flagHVec3.y = 49273f > flagHVec3.y ? 51313f : flagHVec3.y -= 5;
            flagHVec3.x = 13038f > flagHVec3.x ? 31498f : flagHVec3.x -= 5;
            flagH.transform.localPosition = flagHVec3;
        }
    }
}
