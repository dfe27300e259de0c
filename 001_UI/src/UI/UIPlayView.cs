/*
 * Drives an in-game play HUD built on NGUI widgets, UniRx reactive properties and DOTween. Awake
 * finds the child widgets, loads the item button prefab and the item sprite atlas. Show then takes
 * a Model, clones one item button per entry of buSortList, and subscribes to each reactive
 * property. The subscriptions only store clamped or derived values in fields, swap sprites and
 * toggle objects; Update turns those fields into bar fills and label text every frame. Hide
 * disposes every subscription, and OnLock/OnUnLock save and restore which item buttons are
 * enabled.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using DG.Tweening;
using UniRx;

namespace UI
{
    public class UIPlayView : UIView
    {
        /// <summary>
        /// Input for Show, passed as input[0]. The reactive properties feed the HUD for as long as
        /// Show's subscriptions live; the plain fields are read once in Show or inside its
        /// callbacks.
        /// </summary>
        public class Model
        {
            public ReactiveProperty<float> nowEnProperty;
            public ReactiveProperty<float> nowTakoProperty;
            public ReactiveProperty<float> nowQuickProperty;
            public ReactiveProperty<int> nowCoinProperty;
            public ReactiveProperty<float> nowTimeProperty;
            public ReactiveProperty<int> nowMgmProperty;
            public ReactiveProperty<float> enMaxProperty;
            public ReactiveProperty<float> takoMaxProperty;
            public ReactiveProperty<int> itemCountProerty;
            public ReactiveProperty<int> nowGearProperty;
            public ReactiveProperty<eGearType> nowGearTypeProperty;
            public ReactiveProperty<eTerrain> stratumProperty;

            public float quickMax;
            public float mghSpeedMax;
            public string enBarImg;
            public string quickBarImg;
            public string mghMsg;
            public string getCoin;
            public string enBarMsg;
            public List<int> itemIds;
            public Action<int, int> onButtonItemClicked;

            public float goalPositionX;

            public ReactiveProperty<float> nowTakometerProperty;
        }

        // EN
        private UI2DSprite enBarImg;
        // EN2
        private UI2DSprite enBarImg2;

        // QUICK
        private UI2DSprite quickBarImg;

        // EN枠バック
        private UI2DSprite enBarImgBg;

        private UILabel mghMsg;

        private UILabel getCoin;

        private UILabel timeMsg;

        private UILabel mgmMsg;

        private UILabel enBarMsg;

        private bool gearMax;
        private bool gearAlart;

        private GameObject gearTextObj;
        private UI2DSprite gearFrame;
        private UI2DSprite gearText;
        private GameObject[] gearAlartAniArray = new GameObject[2];
        private UI2DSprite[] gearAlartTextArray = new UI2DSprite[2];
        private List<UIButton> buttonItem = new List<UIButton>();
        private GameObject maxSpeedObj;
        private List<GameObject> itemButtonCloneList = new List<GameObject>();

        private GameObject getCoinIconFix;
        private GameObject getCoinIconAni;
        private GameObject getCoinIconFx;

        private List<int> buEnabledList = new List<int>();
        /// <summary>
        /// Display order of the item buttons: slot i shows item id buSortList[i], so slot 0 is item
        /// 1 and slot 3 is item 0. Fields indexed by slot (lab, lab2, buttonItem,
        /// itemButtonCloneList) and fields indexed by item id (labObj, buGetList, oldItemCount)
        /// must not be mixed.
        /// </summary>
        private int[] buSortList = new int[] { 1, 3, 2, 0, 5 };
        /// <summary>
        /// Owned count per item id, rebuilt on each item count emission; six entries cover the ids
        /// in buSortList, whose largest is 5.
        /// </summary>
        private int[] buGetList = new int[6];

        private Tween tweenEnBar;
        private Tween tweenEnBarBg;
        private Tween tweenGearAlart;

        private GameObject itemButtonObj;

        private UIScrollView itemScrollView;


        private List<int> nowItemIds = new List<int>();

        private List<int> itemList = new List<int>();

        private List<UILabel> lab = new List<UILabel>();
        private List<UILabel> lab2 = new List<UILabel>();

        private float nowEn;

        private float barEn;

        private float barEn2;

        private float enMax;

        private float nowTimeEn;

        private float oldEn;

        private float nowTako;
        private float barTako;

        private float nowMgh;

        private float barQuick;

        private float quickMax;

        /// <summary>
        /// Count label and its animated twin for each button, indexed by item id rather than by
        /// slot.
        /// </summary>
        GameObject[] labObj = new GameObject[15];
        GameObject[] labObjAni = new GameObject[15];

        private int nowCoin;

        private int nowMgm;

        private float nowTime;

        /// <summary>
        /// Counts from the previous item emission, per item id, used to tell whether the latest
        /// item's count went up.
        /// </summary>
        private int[] oldItemCount = new int[15];

        private int nowItemCountProerty;

        private int nowGear;

        private int nowGearType;

        private int nowMachine;

        private int nowNitroNum;

        private float getCoinAniTime;

        private bool enBarSub;

        private int buttonCount;

        private bool aniGo;

        private int getItemId;

        private Action<int, int> onButtonItem;

        private CompositeDisposable disposables;

        public SpriteLoader spriteLoader4itemAtlas;

        private UI2DSprite tacoMeter;
        /// <summary>
        /// Show expects Awake to have run already, because it uses the prefab, atlas and widgets
        /// found there. UniRx ReactiveProperty pushes its current value to a new subscriber at
        /// once, so each callback fires here in subscription order. That is why enMax is subscribed
        /// before EN, and the buttons are built before the item count subscription reads them.
        /// </summary>
        public override void Show(params object[] input)
        {
            var model = input[0] as Model;
            disposables = new CompositeDisposable();
            quickMax = model.quickMax;
            nowItemIds = model.itemIds;
            onButtonItem = model.onButtonItemClicked;
            nowGearType = (int)model.nowGearTypeProperty.Value;

            model.enMaxProperty.Subscribe(max => {
                enMax = max;
            }).AddTo(disposables);

            var path = "ItemMenu-Scroll/Grid/";

            // One clone per entry in buSortList, so five buttons, each named by zero-padded item
            // id, such as item 3 becoming "item-003".
            var itemMax = buSortList.Count();
            for (int i = 0; i < itemMax; i++)
            {
                var name = "item-" + buSortList[i].ToString("D3");

                GameObject clone = Instantiate(itemButtonObj);
                clone.name = name;
                clone.transform.parent = transform.Find(path);
                clone.transform.localPosition = itemButtonObj.transform.localPosition;
                clone.transform.localScale = itemButtonObj.transform.localScale;
                // The atlas suffix "-00" is the normal icon, "-01" the pressed icon, and "-02" the
                // icon for an item with none owned.
                clone.GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite(name + "-00");
                clone.GetComponent<UIButton>().pressedSprite2D = spriteLoader4itemAtlas.GetSprite(name + "-01");
                itemButtonCloneList.Add(clone);

                lab.Add(transform.Find(path + name + "/Label-Count").GetComponent<UILabel>());
                lab2.Add(transform.Find(path + name + "/Ani/Label-Count").GetComponent<UILabel>());
                // GameObject.Find uses the same path as the transform.Find calls above, but the
                // result is stored by item id so the item callback can reach a label from the id
                // alone.
                labObj[buSortList[i]] = GameObject.Find(path + name + "/Label-Count");
                labObjAni[buSortList[i]] = GameObject.Find(path + name + "/Ani");
                buttonItem.Add(transform.Find(path + name).GetComponent<UIButton>());
                // NGUI calls OnButtonItemClicked by name, with the first parameter fixed to this
                // slot's item id.
                var eDelegate = new EventDelegate(this, "OnButtonItemClicked");
                eDelegate.parameters[0].value = buSortList[i];
                buttonItem[i].onClick.Add(eDelegate);
            }

            // Rebuilds every button from the full id list, not from the count this property
            // carries. Each button is disabled first and re-enabled only if its item is owned.
            model.itemCountProerty.Subscribe(itemcount => {
                nowNitroNum = 0;
                for (int i = 0; i < itemMax; i++)
                {
                    buttonItem[i].enabled = false;
                    buGetList[buSortList[i]] = 0;
                }

                string color = string.Empty;
                // Groups duplicate ids into counts; for example [2, 2, 5] gives buGetList[2] = 2
                // and buGetList[5] = 1, and sets nowNitroNum to 2. If the list is empty the loop
                // never runs, so the last element is never read and every slot is drawn as not
                // owned.
                var v = from id in nowItemIds
                 group id by id into g
                 orderby g.Key descending
                 select g;
                foreach (var g in v)
                {
                    buGetList[g.Key] = g.Count();
                    if (g.Key == 2 && g.Count() >= 1)
                    {
                        nowNitroNum = g.Count();
                    }

                    // Only the group whose id equals the most recently added id, and whose static
                    // label is active, picks up the highlight colour. If that id's count grew
                    // since the last emission, its label swap animation is queued.
                    if (g.Key == nowItemIds[nowItemIds.Count() - 1] && labObj[g.Key].activeSelf)
                    {
                        color = "[FFCF0A]";
                        getItemId = g.Key;
                        if(oldItemCount[g.Key] < g.Count())
                        {
                            aniGo = true;
                        }
                    }
                }
                for (int id = 0; id < itemMax; id++)
                {
                    var iconName = "item-" + buSortList[id].ToString("D3");
                    // The colour prefix chosen above is written into every owned slot's animated
                    // label, and its plain label gets the count without colour, for example "*2".
                    if (buGetList[buSortList[id]] >= 1)
                    {
                        itemButtonCloneList[id].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite(iconName + "-00");
                        lab[id].text = "*" + buGetList[buSortList[id]];
                        lab2[id].text = color + "*" + buGetList[buSortList[id]];
                        buttonItem[id].enabled = true;
                    }
                    else
                    {
                        itemButtonCloneList[id].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite(iconName + "-02");
                        lab[id].text = string.Empty;
                        lab2[id].text = string.Empty;
                        buttonItem[id].enabled = false;
                    }
                    oldItemCount[buSortList[id]] = buGetList[buSortList[id]];
                }
                    // Swaps the static count label for its animated one only when an increase was
                    // seen and the animation isn't already showing. getItemId keeps its previous
                    // value when no group matched.
                    if (labObjAni[getItemId].activeSelf == false && aniGo == true)
                {
                    labObj[getItemId].SetActive(false);
                    labObjAni[getItemId].SetActive(true);
                    aniGo = false;
                }
                // Started on every emission; it puts the static label back after half a second,
                // whether or not a swap happened.
                StartCoroutine(ButtonLabelAnimeStop(0.5f, getItemId));
            }).AddTo(disposables);

            // EN関連
            // バーの点滅
            tweenEnBar = DOTween.To(() => enBarImg.color, (color) => {
                enBarImg.color = color;
            }, Color.red, 0.6f);
            // Colour captured at setup and put back when the low-EN blink pauses.
            var defColor = enBarImg.color;

            // EN枠関連

            tweenEnBarBg = DOTween.To(() => enBarImg2.color, (color) => {
                enBarImg2.color = color;
            }, Color.red, 1f);
            tweenEnBarBg.SetLoops(-1).Play();
            oldEn = model.nowEnProperty.Value;
            // ENが25%以下になると色変化
            model.nowEnProperty.Subscribe(en => {
                if (en <= enMax * 0.25f)
                {
                    if (!tweenEnBar.IsPlaying())
                    {
                        tweenEnBar.SetLoops(-1).Play();
                    }
                }
                else {
                    if (tweenEnBar.IsPlaying())
                    {
                        tweenEnBar.Pause();
                        enBarImg.color = defColor;
                    }
                }

                // 5以上ENが減った時だけ
                if (5f <= oldEn - en)
                {
                    enBarSub = true;
                }

                if (en < 0 || en > enMax)
                {
                    en = Mathf.Clamp(en, 0, enMax);
                }
                // Stored floored, so the label shows whole numbers and the bar targets
                // whole-number fractions.
                nowEn = Mathf.Floor(en);
            }).AddTo(disposables);

            // QUICK関連
            model.nowQuickProperty.Subscribe(quick => {
                // When the property reads zero and at least one of item id 2 is held, the bar is
                // forced to full (1). The ternary cannot give 0 inside this branch, since the
                // outer condition already requires nowNitroNum of at least 1.
                if (model.nowQuickProperty.Value == 0 && nowNitroNum >= 1) {
                    quick = nowNitroNum <= 0 ? 0 : 1;
                }
                if (quick < 0 || quick > quickMax)
                {
                    Debug.LogWarning("QUICK：" + quick);
                    quick = Mathf.Clamp(quick, 0, quickMax);
                }
                barQuick = quick;
            }).AddTo(disposables);

            // MGH等関連
            model.nowCoinProperty.Subscribe(coin =>
            {
                // Clamped to 0 to 9999, which fits the four-digit label in Update.
                if (coin < 0 || coin > 9999)
                {
                    Debug.LogWarning("MGH：" + coin);
                    coin = Mathf.Clamp(coin, 0, 9999);
                }
                nowCoin = coin;

                // Any positive value shows the animated coin icon and its effect and hides the
                // fixed icon. Update switches them back after 0.3 seconds.
                if (coin >= 1)
                {
                    getCoinIconFx.SetActive(true);
                    getCoinIconFix.SetActive(false);
                    getCoinIconAni.SetActive(true);
                }
            }).AddTo(disposables);

            model.nowTimeProperty.Subscribe(times => {
                nowTime = times;
            }).AddTo(disposables);

            model.nowMgmProperty.Subscribe(mgm => {
                // Shows the remaining distance, not the distance covered: with goalPositionX 500.5
                // and mgm 120, it displays 380. Past the goal it stays at 0.
                nowMgm = Mathf.FloorToInt(Mathf.Max(model.goalPositionX - mgm, 0f));
            }).AddTo(disposables);

            // ギア関連
            model.nowGearProperty.Subscribe(gear=>
            {
                nowGear = gear;
                // Gear type 3 maps gear indices 0 to 3 onto displayed gears 0, 1, 3 and 5, so
                // index 2 shows and stores gear 3. After the mapping, nowGear holds the displayed
                // gear, which GearChange compares against.
                if (nowGearType == 3)
                {
                    int[] gearNum = new int[] { 0, 1, 3, 5 };
                    gearText.GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("gear_text_" + gearNum[nowGear]);
                    gearAlartTextArray[0].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("gear_text_" + gearNum[nowGear]);
                    gearAlartTextArray[1].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("gear_text_" + gearNum[nowGear]);
                    gearMax = gearNum[nowGear] == 5 ? true : false;
                    nowGear = gearNum[nowGear];
                    nowMachine = (int)eMachine.D;
                }
                else
                {
                    gearText.GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("gear_text_" + nowGear);
                    gearAlartTextArray[0].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("gear_text_" + nowGear);
                    gearAlartTextArray[1].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("gear_text_" + nowGear);
                    // Outside type 3, both top gear 5 and gear 0 count as maxed for the max speed
                    // marker.
                    gearMax = nowGear == 5|| nowGear == 0 ? true : false;
                    nowMachine = (int)eMachine.A;
                }

                // Gear 0 overrides the machine to N, for which GearChange shows no alert.
                if (nowGear == 0)
                {
                    nowMachine = (int)eMachine.N;
                }
                // Rechecks the alert against the current stratum, because a gear change alone can
                // turn the alert on or off.
                GearChange(model.stratumProperty.Value);
            }).AddTo(disposables);
            
            model.nowTakoProperty.Subscribe(mgh => {

                // Relies on gearMax from the gear callback, which was subscribed earlier. With
                // mghSpeedMax 300, the marker appears from 270 when in a maxed gear.
                if(mgh >= model.mghSpeedMax * 0.9f && gearMax)
                {
                    maxSpeedObj.SetActive(true);
                }
                else
                {
                    maxSpeedObj.SetActive(false);
                }
                
                if (mgh < 0 || mgh > 9999)
                {
                    mgh = Mathf.Clamp(mgh, 0, 9999);
                }
                // Keeps one decimal and drops the point, so 12.34 becomes "12.3", then "123", and
                // displays as 123.
                var mghStr = mgh.ToString("#0.0", System.Globalization.CultureInfo.InvariantCulture).Replace(".", string.Empty);
                if (mghStr == string.Empty)
                {
                    mghStr = "0";
                }
                nowMgh = float.Parse(mghStr);
            }).AddTo(disposables);
            
            // Terrain changes re-run the same alert check as gear changes.
            model.stratumProperty.Subscribe(stratum =>
            {
                GearChange(stratum);
            }).AddTo(disposables);

            itemScrollView.enabled = false;

            // タコメーター　角度設定
            tacoMeter.transform.localEulerAngles = new Vector3(0, 0, MySetting.TacoMeterAngleMinMax[0]);
            model.nowTakometerProperty.Subscribe(inTargetNormalizedTaco => {
                // The needle angle is z = first angle - t * (first angle - second angle). So t = 0
                // puts it at the first configured angle and t = 1 at the second, and the inverse
                // of that formula recovers the current t below.
                float SETTING_MAX_DEGREE = MySetting.TacoMeterAngleMinMax[0] - MySetting.TacoMeterAngleMinMax[1];
                float SETTING_MIN_DEGREE = MySetting.TacoMeterAngleMinMax[0];
                float SETTING_ROTATE_STEP = 0.09f;

                Vector3 euler = tacoMeter.transform.localEulerAngles;

                // 0-1の値になるようにする、線形補間などしているならしなくても良い。
                float targetNormalizedTaco = inTargetNormalizedTaco;
                float beforeTaco = euler.z;
                // Unity reports angles from 0 to 360, so 350 becomes -10 here, keeping the inverse
                // mapping continuous around zero.
                if (beforeTaco > 180f)
                {
                    beforeTaco -= 360f;
                }
                float currentNormalizedTaco = ((beforeTaco * -1) + SETTING_MIN_DEGREE) / SETTING_MAX_DEGREE;

                // Limits the needle to 0.09 of full scale per emission. From 0.2 toward a target
                // of 0.8 it moves to 0.29, and it moves straight to the target once within 0.09.
                if (Mathf.Abs(inTargetNormalizedTaco - currentNormalizedTaco) > SETTING_ROTATE_STEP)
                {
                    if (currentNormalizedTaco > inTargetNormalizedTaco)
                    {
                        targetNormalizedTaco = currentNormalizedTaco - SETTING_ROTATE_STEP;
                    }
                    else
                    {
                        targetNormalizedTaco = currentNormalizedTaco + SETTING_ROTATE_STEP;
                    }
                }

                float setDegree = (targetNormalizedTaco * SETTING_MAX_DEGREE - SETTING_MIN_DEGREE) * -1;
                euler.z = setDegree;

                tacoMeter.transform.localEulerAngles = euler;
            }).AddTo(disposables);
        }

        /// <summary>
        /// Ends the count label animation for the given item id by restoring the static label.
        /// </summary>
        private IEnumerator ButtonLabelAnimeStop(float delay, int num)
        {
            yield return new WaitForSeconds(delay);
            labObjAni[num].SetActive(false);
            labObj[num].SetActive(true);
        }

        /// <summary>
        /// Ends all of Show's subscriptions. The looping EN tweens and any running coroutine are
        /// not touched here.
        /// </summary>
        public override void Hide()
        {
            MiscExtention.SafeDispose(disposables);
        }

        /// <summary>
        /// Records the slots that are enabled right now, then disables them, so OnUnLock brings
        /// back only those.
        /// </summary>
        public override void OnLock()
        {
            for (int id = 0; id < buttonItem.Count(); id++)
            {
                if (buttonItem[id].enabled == true)
                {
                    buEnabledList.SafeAdd(id);
                }
            }
            for (int id = 0; id < buEnabledList.Count(); id++)
            {
                buttonItem[buEnabledList[id]].enabled = false;
            }

            itemScrollView.enabled = false; // タッチで動かないように
        }

        /// <summary>
        /// Re-enables exactly the slots saved by OnLock, then empties the list so the next lock
        /// starts fresh.
        /// </summary>
        public override void OnUnLock()
        {
            // 退避してたボタンを有効化
            for (int id = 0; id < buEnabledList.Count(); id++)
            {
                buttonItem[buEnabledList[id]].enabled = true;
            }
            buEnabledList.Clear();

            itemScrollView.enabled = false;
        }

        /// <summary>
        /// Reached through the EventDelegate that Show set up for each button; the first argument
        /// is that button's item id.
        /// </summary>
        public void OnButtonItemClicked(int id, int num)
        {
            onButtonItem(id, num);
        }

        /// <summary>
        /// Resets to the plain gear text, then may swap it for the upshift (index 0) or downshift
        /// (index 1) alert. For machine D on tsuchi, gear 2 or lower shows up and 4 or higher shows
        /// down; on nendo, 2 or higher shows down. Machine A uses thresholds 3 and 5 on tsuchi, and
        /// 1 and 3 on nendo.
        /// </summary>
        private void GearChange(eTerrain stratum)
        {
            bool FrameAniGo = false;
            int num = 0;
            gearTextObj.SetActive(true);
            gearAlartAniArray[0].SetActive(false);
            gearAlartAniArray[1].SetActive(false);
            if (nowMachine == (int)eMachine.D)
            {
                if (stratum == eTerrain.tsuchi && nowGear <= 2)
                {
                    num = 0;
                    FrameAniGo = true;
                }
                else if (stratum == eTerrain.tsuchi && nowGear >= 4)
                {
                    num = 1;
                    FrameAniGo = true;
                }
                if (stratum == eTerrain.nendo && nowGear >= 2)
                {
                    num = 1;
                    FrameAniGo = true;
                }

            }
            else if (nowMachine == (int)eMachine.A)
            {
                if (stratum == eTerrain.tsuchi && nowGear <= 3)
                {
                    num = 0;
                    FrameAniGo = true;
                }
                else if (stratum == eTerrain.tsuchi && nowGear >= 5)
                {
                    num = 1;
                    FrameAniGo = true;
                }
                if (stratum == eTerrain.nendo && nowGear <= 1)
                {
                    num = 0;
                    FrameAniGo = true;
                }
                else if (stratum == eTerrain.nendo && nowGear >= 3)
                {
                    num = 1;
                    FrameAniGo = true;
                }
            }
            if (FrameAniGo)
            {
                gearTextObj.SetActive(false);
                gearAlartAniArray[num].SetActive(true);
            }
        }

        /// <summary>
        /// Finds every widget by its path under this view. Objects found with GameObject.Find are
        /// then hidden, so their starting visibility comes from here.
        /// </summary>
        private void Awake()
        {
            enBarImg = transform.Find("EnFrame/EnBg/EnBar").GetComponent<UI2DSprite>();
            enBarImg2 = transform.Find("EnFrame/EnBg/EnBar2").GetComponent<UI2DSprite>();
            quickBarImg = transform.Find("QuickBg/QuickBar").GetComponent<UI2DSprite>();
            getCoin = transform.Find("Label-getcoin").GetComponent<UILabel>();
            mghMsg = transform.Find("Label-int").GetComponent<UILabel>();
            timeMsg = transform.Find("Label-TotleTime/Label-Time").GetComponent<UILabel>();
            mgmMsg = transform.Find("Label-TotleMgm/Label-Mgm").GetComponent<UILabel>();
            enBarMsg = transform.Find("EnFrame/Label-En").GetComponent<UILabel>();

            getCoinIconFix = GameObject.Find("GetCoinIconFix");
            getCoinIconAni = GameObject.Find("GetCoinIcon");
            getCoinIconFix.SetActive(true);
            getCoinIconAni.SetActive(false);

            getCoinIconFx = GameObject.Find("SysCoinFx");
            getCoinIconFx.SetActive(false);

            gearTextObj = GameObject.Find("Gear/Text");
            gearText = transform.Find("Gear/Text").GetComponent<UI2DSprite>();

            gearAlartAniArray[0] = GameObject.Find("Gear/Alart-Up");
            gearAlartAniArray[1] = GameObject.Find("Gear/Alart-Down");
            gearAlartTextArray[0] = transform.Find("Gear/Alart-Up/Ani/Text-1").GetComponent<UI2DSprite>();
            gearAlartTextArray[1] = transform.Find("Gear/Alart-Down/Ani/Text-1").GetComponent<UI2DSprite>();

            gearAlartAniArray[0].SetActive(false);
            gearAlartAniArray[1].SetActive(false);

            // Template cloned for each item button in Show; the atlas supplies every item and gear
            // sprite.
            itemButtonObj = Resources.Load<GameObject>("Prefabs/UI/SubUI/UIItemButton");
            spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/ItemiconAtlas");

            itemScrollView = transform.Find("ItemMenu-Scroll").GetComponent<UIScrollView>();

            maxSpeedObj = GameObject.Find("sys_max_speed");
            maxSpeedObj.SetActive(false);

            tacoMeter = transform.Find("Tacometer/meter").GetComponent<UI2DSprite>();
        }

        /// <summary>
        /// Removes click delegates built with the same method name and the ids from itemList, for
        /// the first buttonCount slots.
        /// </summary>
        private void OnDestroy()
        {
            for (int id = 0; id < buttonCount; id++)
            {
                var eDelegate = new EventDelegate(this, "OnButtonItemClicked");
                eDelegate.parameters[0].value = itemList[id];
                buttonItem[id].onClick.Remove(eDelegate);
            }

            buEnabledList.Clear();
        }

        /// <summary>
        /// Applies the values the subscriptions stored. Resetting the button scale every frame
        /// keeps all item buttons at 0.8 whatever else changed it.
        /// </summary>
        private void Update()
        {
            for (int id = 0; id < buttonItem.Count; id++)
            {
                buttonItem[id].transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }

            // Moves 10% of the remaining gap each frame, so the bar eases toward nowEn / enMax
            // instead of jumping.
            barEn = Mathf.Lerp(barEn, nowEn / enMax, 0.1f);
            enBarImg.fillAmount = barEn;

            enBarMsg.text = nowEn + " / " + enMax.ToString();

            oldEn = nowEn;

            // While a large drop is being shown, the second bar keeps its old fill for two
            // seconds, then resumes easing toward the current value.
            if (enBarSub)
            {
                nowTimeEn += Time.deltaTime;
                if (nowTimeEn >= 2)
                {
                    nowTimeEn = 0;
                    enBarSub = false;
                }
            }
            else
            {
                barEn2 = Mathf.Lerp(barEn2, nowEn / enMax, 0.1f);
                enBarImg2.fillAmount = barEn2;
            }

            // Keeps the bar full while item id 2 is held, even if the quick value reaches zero.
            if (nowNitroNum >= 1 && barQuick <= 0f) {
                barQuick = 1f;
            }
            quickBarImg.fillAmount = barQuick;

            // The fixed icon is hidden only by the coin callback, so this timer measures the 0.3
            // second pickup animation.
            if (getCoinIconFix.activeSelf == false)
            {
                getCoinAniTime += Time.deltaTime;
                if(getCoinAniTime >= 0.3f)
                {
                    getCoinIconFix.SetActive(true);
                    getCoinIconAni.SetActive(false);
                    getCoinIconFx.SetActive(false);
                    getCoinAniTime = 0;
                }
            }
            mghMsg.text = nowMgh.ToString();
            // Pads to four digits, so 42 coins display as "0042".
            getCoin.text = String.Format("{0:D4}", nowCoin);
            
            TimeSpan timeSpanNow = TimeSpan.FromSeconds(nowTime);
            // Shows only the minutes component, so 83.5 seconds reads "01:23:500", and hours are
            // dropped, so 3700 seconds reads "01:40:000".
            timeMsg.text = timeSpanNow.Minutes.ToString("D2") + ":" + timeSpanNow.Seconds.ToString("D2") + ":" + timeSpanNow.Milliseconds.ToString("D3");
            // Groups thousands, for example 12345 as "12,345", with the separator taken from the
            // current culture.
            mgmMsg.text = String.Format("{0:#,0}", nowMgm);
        }
    }
}
