/*
 * Builds the result screen: one row per player, then a scroll toward the local player's row. Awake
 * loads the row prefab and the marker atlas, finds the goal and congratulations objects, and hides
 * both. Show activates one of them according to the model flag. It then creates playerMax rows
 * under Record-Scroll/Grid and caches each row's labels, icon, effect object and start position.
 * ShowLine fills one row by rank index and slides it 80 units left per call until it reaches x 0.
 * Once the player's row has arrived, Update moves the grid upward each frame until its local y
 * reaches the offset computed for the player's rank.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;


namespace UI
{
    public class UIGoalView : UIView
    {

        // Model定義
        public class Model
        {
            /// おめでとう表示フラグ
            public ReactiveProperty<Boolean> playerBoolProperty;
            /// OKボタンがクリックされた時の通知
            public Action onButtonOkClicked;

            /// <summary>
            /// Number of rows Show builds. ShowLine indexes the per-row lists with num, so num must
            /// be below this.
            /// </summary>
            public int playerMax;
        }

        private UIButton buttonOk;
        private GameObject timeRecordObj;
        private GameObject timeRecordGridObj;
        private GameObject goalObj;
        private GameObject congratulationsObj;

        /// プレイヤー数
        int pleyerMax;
        //プレイヤーランキング数
        int playRanking;
        //プレイヤーランキングのスクロール
        float rankingMove;
        //カラー
        string rankingColor;
        string uni;

        //スクロール
        bool rankingScroll;

        private Action onButtonOk;

        private CompositeDisposable disposables;

        public SpriteLoader AtlasMarkerPath;

        #region ビュー固有のメソッド

        /// <summary>
        /// Show fills these lists in parallel, one entry per row. The same index num therefore
        /// addresses a row, its labels, icon, effect object and start position. Show only ever adds
        /// entries to them.
        /// </summary>
        List<GameObject> timeRecordObjList = new List<GameObject>();
        List<Vector3> timeRecordV3List = new List<Vector3>();

        List<UILabel> numLabalList = new List<UILabel>();
        List<UILabel> nameLabalList = new List<UILabel>();
        List<UILabel> recordLabalList = new List<UILabel>();
        List<UILabel> iLabalList = new List<UILabel>();
        List<UILabel> goldLabalList = new List<UILabel>();

        List<UI2DSprite> icon2DSprlList = new List<UI2DSprite>();

        List<GameObject> timeRecordFxObjList = new List<GameObject>();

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

            pleyerMax = model.playerMax;

            // Only one of the two banners is activated here. Awake hid both of them.
            if (model.playerBoolProperty.Value == true)
            {
                congratulationsObj.SetActive(true);
            }
            else
            {
                goalObj.SetActive(true);
         
            }

            for (int i = 0; i < pleyerMax; i++)
            {
                // Each row is a copy of the prefab loaded in Awake. Assigning transform.parent
                // keeps the world transform, so the local position and scale are then copied from
                // the prefab.
                GameObject sourse = Instantiate(timeRecordObj);
                sourse.transform.parent = transform.Find("Record-Scroll/Grid");
                // The index in the name makes each path unique, so the Finds below resolve to this
                // row's own children.
                sourse.name = "TimeRecord-" + i;
                sourse.transform.localPosition = timeRecordObj.transform.localPosition;
                sourse.transform.localScale = timeRecordObj.transform.localScale;
                sourse.gameObject.SetActive(true);
                timeRecordObjList.Add(sourse);

                numLabalList.Add(transform.Find("Record-Scroll/Grid/" + sourse.name + "/Label/Num").GetComponent<UILabel>());

                nameLabalList.Add(transform.Find("Record-Scroll/Grid/" + sourse.name + "/Label/Name").GetComponent<UILabel>());
                recordLabalList.Add(transform.Find("Record-Scroll/Grid/" + sourse.name + "/Label/Record").GetComponent<UILabel>());
                iLabalList.Add(transform.Find("Record-Scroll/Grid/" + sourse.name + "/Label/I").GetComponent<UILabel>());
                goldLabalList.Add(transform.Find("Record-Scroll/Grid/" + sourse.name + "/Label/Gold").GetComponent<UILabel>());
                
                icon2DSprlList.Add(transform.Find("Record-Scroll/Grid/" + sourse.name + "/Label/Icon").GetComponent<UI2DSprite>());

                // GameObject.Find searches every active object by path and does not return
                // inactive ones. That is why it runs after the row has been activated.
                timeRecordFxObjList.Add(GameObject.Find("Record-Scroll/Grid/" + sourse.name + "/Fx"));

                // Rows start off to the right at x 1300. Rows 0 and 1 use y 120 and -15. A row i
                // from 2 on uses -140 * (i - 1), so row 3 sits at -280.
                if (i == 0) { sourse.transform.localPosition = new Vector3(1300, 120, 0); }

                else if (i == 1) { sourse.transform.localPosition = new Vector3(1300, -15, 0); }

                else { sourse.transform.localPosition = new Vector3(1300, -140 * (i - 1), 00);
                }

                // The start position is kept so that ShowLine can snap the row to x 0 at its own
                // height.
                timeRecordV3List.Add(sourse.transform.localPosition);

            }
            this.onButtonOk = model.onButtonOkClicked;

        }


        /// <summary>
        /// サブUIの非表示を行う
        /// </summary>
        override public void Hide()
        {
            // サブスクリプションを開放する
            disposables.SafeDispose();
        }


        public void OnButtonOkClicked()
        {
            // Throws NullReferenceException if the button is clicked before Show has stored the
            // action or after OnDestroy has cleared it.
            this.onButtonOk();
        }

        /// <summary>
        /// UI操作できないようにする
        /// </summary>
        override public void OnLock()
        {
        }

        /// <summary>
        /// UI操作できるようにする
        /// </summary>
        override public void OnUnLock()
        {
        }

        /// <summary>
        /// Reads the first-place coin bonus for the current simplified game level from a 1-based
        /// setting array. A level above the array length gives 0.
        /// </summary>
        private int GetFirstPrize()
        {
            int result = 0;

            GameSceneData gmsData = GameSceneData.Instance;

            int gameLevel = GlobalData.Instance.SimplifiedGameLevel;
            if (gameLevel <= gmsData.goalFirstPrizeCoinSetting.Length)
                result = gmsData.goalFirstPrizeCoinSetting[gameLevel - 1];
            return result;
        }

        /// <summary>
        /// Fills row num, the 0-based rank, with its rank, gold, rank label, icon, name and time,
        /// then moves the row 80 units left. Starting from x 1300, the row reaches x 0 on the 17th
        /// call: after 16 calls it is at 20, and the 17th call snaps it to 0.
        /// </summary>
        public void ShowLine(int num, string user, float record, int iconNum, bool player, int inMachineColor)
        {

            rankingColor = string.Empty;

            int firstPrize = 0;
            if (player == true)
            {
                playRanking = num + 1;

                // Sets the scroll target from the player's rank. Ranks 1 to 3 need no scroll and
                // rank 4 scrolls 435. A rank of pleyerMax - 2 or later uses the bottom limit, and
                // other ranks add 140 per row past rank 4. For example, rank 5 of 10 gives 435 +
                // 140 * 1 = 575, and ranks 8 to 10 of 10 give 995.
                if (playRanking <= 3)
                {
                    rankingMove = 0;
                }
                else if (playRanking == 4)
                {
                    rankingMove = 435f;
                }
                else if (playRanking >= pleyerMax - 2)
                {
                    rankingMove = 435f + 140f * (pleyerMax - 2 - 4);
                }
                else
                {
                    rankingMove = 435f + 140f * (num - 3f);
                }

                // NGUI reads a leading [RRGGBB] as a color code, so every label in the player's
                // row is tinted. Other rows get an empty prefix.
                rankingColor = "[6EFFF6]";
                timeRecordFxObjList[num].SetActive(true);
                // Only the player's row gets the first-prize bonus, and only when that row is at
                // rank 1.
                if (playRanking == 1) firstPrize = GetFirstPrize();
            }

            numLabalList[num].text = rankingColor + (num + 1);

            //------------------------------
            //ゴールド計算
            //------------------------------

            int get_gold = firstPrize;

            // When no bonus applies, or GetFirstPrize returned 0, the gold comes from the solo or
            // multi table indexed by rank.
            if (get_gold == 0)
            {
                GameSceneData gmsData = GameSceneData.Instance;
                int[] goalPrizeCoinSetting = null;
                if (gmsData.isOfflineSinglePlayMode == true)
                {
                    goalPrizeCoinSetting = gmsData.goalPrizeCoinSetting_Solo;
                }
                else
                {
                    goalPrizeCoinSetting = gmsData.goalPrizeCoinSetting_Multi;
                }
                get_gold = goalPrizeCoinSetting[num];
            }

            goldLabalList[num].text = rankingColor + get_gold + "gold";

            if (num == 0)
            {
                uni = "sys49";
            }
            else if (num == 1)
            {
                uni = "sys50";
            }
            else
            {
                uni = "sys51";
            }

            iLabalList[num].text = rankingColor + LocalizedDataManager.GetText(uni);

            int nIconNo = iconNum;

            // Icon numbers of 9 or more keep only their last two digits, so 105 becomes 5 and 12
            // stays 12. The sprite name then joins the icon and the machine color, for example
            // marker_5_2.
            if (nIconNo >= 9)
            {
                nIconNo = nIconNo % 100;
                
            }

            Sprite sprite = AtlasMarkerPath.GetSprite("marker_" + nIconNo + "_" + inMachineColor);

            icon2DSprlList[num].GetComponent<UI2DSprite>().sprite2D = sprite;

            nameLabalList[num].text = rankingColor + user;

            TimeSpan time = TimeSpan.FromSeconds(record);
            // Formats the record as mm:ss:fff from seconds, so 75.5 gives 01:15:500.
            // TimeSpan.Minutes is only the minutes component, so whole hours are not shown.
            recordLabalList[num].text = rankingColor + time.Minutes.ToString().PadLeft(2, '0') + ":" + time.Seconds.ToString().PadLeft(2, '0') + ":" + time.Milliseconds.ToString().PadLeft(3, '0');

            if (timeRecordObjList[num].transform.localPosition.x > 0)
            {
                timeRecordObjList[num].transform.localPosition -= new Vector3(80f, 0f, 0f);
                // If a step goes past 0, the row is snapped back to exactly x 0 at its saved
                // height.
                if (timeRecordObjList[num].transform.localPosition.x <= 0)
                {
                    Vector3 resetPoint = timeRecordV3List[num];
                    Vector3 newRecordPoint = new Vector3(0, resetPoint.y, resetPoint.z);
                    timeRecordObjList[num].transform.localPosition = newRecordPoint;

                }
            }
            // Scrolling starts only once the player's own row has reached x 0.
            if (player == true)
            {
                if (timeRecordObjList[num].transform.localPosition.x <= 0)
                {
                    rankingScroll = true;
                }
            }
        }

        #endregion

        #region ビューメソッド

        #region 初期化・破棄

        /// <summary>
        /// Sceneの初期化完了時に呼ばれる
        /// </summary>
        void Awake()
        {
            AtlasMarkerPath = new SpriteLoader("AtlasOnRealTime/MarkerAtlasNew");
            buttonOk = transform.Find("Button-Ok").GetComponent<UIButton>();

            timeRecordObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UITimeRecord");

            // GameObject.Find returns only active objects, so the grid and both banners must be
            // active when this view wakes. Both banners are hidden right after they are found.
            timeRecordGridObj = GameObject.Find("Record-Scroll/Grid");

            goalObj = GameObject.Find("Goal2");

            congratulationsObj = GameObject.Find("Congratulations");

            goalObj.SetActive(false);

            congratulationsObj.SetActive(false);

            EventDelegate.Add(buttonOk.onClick, this.OnButtonOkClicked);

        }
        void OnDestroy()
        {
            EventDelegate.Remove(buttonOk.onClick, this.OnButtonOkClicked);
            onButtonOk = null;
        }

        #endregion
        #endregion

        #region Unity標準メソッド

        /// <summary>
        /// Moves the grid by 0.01 per frame in world space but compares its local y with
        /// rankingMove. The step in local units therefore depends on the parent scale. Scrolling
        /// stops once local y reaches the target.
        /// </summary>
        void Update()
        {
            if (rankingScroll == true)
            {
                if (timeRecordGridObj.transform.localPosition.y < rankingMove)
                {
                    timeRecordGridObj.transform.position += new Vector3(0, 0.01f, 0);
                }
            }
        }

        #endregion
    }

}
