/*
 * Drives an in-game status panel with an energy bar, a quick bar, a coin counter, a countdown, a
 * changing message and setup and exit buttons. Awake looks up the child widgets and wires their
 * clicks. Show subscribes to the Model's reactive properties, and those subscriptions only store
 * incoming values in fields. Update reads the fields every frame to regenerate energy and redraw
 * each widget. Hide disposes the subscriptions so later property changes stop reaching the fields.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UniRx;
using System.Linq;

namespace UI
{
    public class UIPitinView : UIView
    {
        // UI
        UI2DSprite enBarImg;
        UI2DSprite quickBarImg;
        UILabel getCoin;
        UILabel timeMsg;
        UILabel enBarMsg;
        UILabel quickBarMsg;
        UILabel mogMsgLabal;
        UIButton buttonSetup;
        UIButton buttonExit;

        float nowEn;
        /// <summary>
        /// Smoothed fill fraction drawn on the energy bar; Update moves it halfway toward nowEn /
        /// enMax each frame.
        /// </summary>
        float barEn;
        float enMax;
        int nowCoin;
        int nowTime;
        int nowMgm;
        float nowQuick;
        float barQuick;
        float quickMax;
        int nowItemCountProerty;

        float nowMsgTime;
        /// <summary>
        /// Energy added per second by Update, chosen from the current third of the energy range
        /// whenever a new energy value arrives.
        /// </summary>
        float recoveryPoint;
        float nowRecoveryTime;
        string nowMsg;
        /// <summary>
        /// True when energy was last reported in the top third; it raises the wait before the
        /// message changes from one second to two.
        /// </summary>
        bool recoveryFlag;

        List<string> mogMsgList = new List<string>();
        List<int> nowItemIds = new List<int>();
        /// <summary>
        /// Number of id 2 entries in the item id list; any positive count keeps the quick bar from
        /// showing empty.
        /// </summary>
        int nowNitroNum;

        // ボタン操作時のコールバック
        Action onButtonSetup;
        Action onButtonExit;

        // バインディングのdispose用
        CompositeDisposable disposables;

        // インスペクタやスクリプト処理で非アクティブにするための変数
        bool cacheExitButtonEnabled;
        bool cacheSetupButtonEnabled;

        // Viewに渡すパラメータ
        public class Model
        {
            public ReactiveProperty<float> nowEnProperty;
            public ReactiveProperty<float> nowQuickProperty;
            public ReactiveProperty<int> nowCoinProperty;
            public ReactiveProperty<int> nowLimitTimeProperty;
            public ReactiveProperty<float> enMaxProperty;
            public ReactiveProperty<int> itemCountProerty;

            public float quickMax;
            public float recoveryTime;

            public string enBarImg;
            public string quickBarImg;
            public string getCoin;
            public string enBarMsg;
            public List<string> mogMsgList;
            public List<int> itemIds;

            public Action onButtonSetupClicked;
            public Action onButtonExitClicked;
        }

        /// <summary>
        /// Expects input[0] to be a Model whose message list holds at least three entries, since
        /// index 0 is shown now and Update later switches to index 1 or 2. enMax is subscribed
        /// first so that an energy value delivered on subscription is clamped against the current
        /// maximum.
        /// </summary>
        public override void Show(object[] input)
        {
            var model = input[0] as Model;
            disposables = new CompositeDisposable();

            quickMax = model.quickMax;
            // Keeps the list reference, so the nitro tally below reads whatever the list holds
            // when the item count changes.
            nowItemIds = model.itemIds;
            mogMsgList = model.mogMsgList;

            model.enMaxProperty
                .Subscribe(max =>
                {
                    enMax = max;
                })
                .AddTo(disposables);

            model.nowEnProperty
               .Subscribe(en =>
               {
                   // Out-of-range energy is logged and clamped, then floored; e.g. with enMax 90,
                   // an energy of 95.7 becomes 90.
                   if (en < 0 || en > enMax)
                   {
                       Debug.LogWarning("EN：" + en);
                       en = Mathf.Clamp(en, 0, enMax);
                   }
                   nowEn = Mathf.Floor(en);

                   // Picks the per-second regeneration from where energy sits: with enMax 90,
                   // energy 30 gives 18 per second, 50 gives 22.5, and 80 gives 30 with the flag
                   // set.
                   if (enMax / 3 >= nowEn)
                   {
                       recoveryPoint = enMax / 5;
                       recoveryFlag = false;
                   }
                   else if (enMax / 3 * 2 >= nowEn)
                   {
                       recoveryPoint = enMax / 4;
                       recoveryFlag = false;
                   }
                   else
                   {
                       recoveryPoint = enMax / 3;
                       recoveryFlag = true;
                   }

               })
               .AddTo(disposables);

            model.itemCountProerty
                .Subscribe(itemcount =>
                {

                    // The pushed count itself is not read; the tally is rebuilt from the stored id
                    // list, where only the group keyed 2 sets the result, e.g. ids [2, 5, 2] give
                    // 2.
                    nowNitroNum = 0;

                    var groups = from id in nowItemIds
                                 group id by id into g
                                 orderby g.Key descending
                                 select g;
                    foreach (var group in groups)
                    {
                        if (group.Key == 2 && group.Count() >= 1)
                        {
                            nowNitroNum = group.Count();
                        }
                    }
                })
                .AddTo(disposables);

            model.nowQuickProperty
                .Subscribe(quick =>
                {
                    if (quick < 0 || quick > quickMax)
                    {
                        Debug.LogWarning("QUICK：" + quick);
                        quick = Mathf.Clamp(quick, 0, quickMax);
                    }
                    nowQuick = quick;
                    // Fraction of the quick maximum, e.g. 3 of 12 gives 0.25.
                    barQuick = nowQuick / quickMax;
                })
                .AddTo(disposables);

            model.nowCoinProperty
                .Subscribe(coin =>
                {

                    // Coins are clamped to four digits to match the D4 format used in Update.
                    if (coin < 0 || coin > 9999)
                    {
                        Debug.LogWarning("MGH：" + coin);
                        coin = Mathf.Clamp(coin, 0, 9999);
                    }
                    nowCoin = coin;
                })
                .AddTo(disposables);

            model.nowLimitTimeProperty
                .Subscribe(times =>
                {
                    nowTime = times;
                })
                .AddTo(disposables);

            nowMsg = mogMsgList[0];

            onButtonSetup = model.onButtonSetupClicked;
            onButtonExit = model.onButtonExitClicked;

            // The component stays active while isEnabled false shows the button as disabled;
            // Update turns it on once the energy bar is full.
            buttonExit.enabled = true;
            buttonExit.isEnabled = false;
        }

        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public override void OnLock()
        {
            // Saves the button states before a lock; OnUnLock writes each value back to the same
            // button it was read from.
            cacheExitButtonEnabled = buttonSetup.enabled;
            cacheSetupButtonEnabled = buttonExit.enabled;
        }

        public override void OnUnLock()
        {
            buttonSetup.enabled = cacheExitButtonEnabled;
            buttonExit.enabled = cacheSetupButtonEnabled;
        }

        public void OnButtonSetupClicked()
        {
            // Invokes the model's callback, which Show stores.
            onButtonSetup();
        }

        public void OnButtonExitClicked()
        {
            onButtonExit();
        }

        void Awake()
        {
            enBarImg = transform.Find("EnFrame/EnBg/EnBar").GetComponent<UI2DSprite>();
            quickBarImg = transform.Find("QuickBg/QuickBar").GetComponent<UI2DSprite>();
            getCoin = transform.Find("Label-getcoin").GetComponent<UILabel>();
            timeMsg = transform.Find("Label-LimitTime/Label-Time").GetComponent<UILabel>();
            enBarMsg = transform.Find("EnFrame/Label-En").GetComponent<UILabel>();
            mogMsgLabal = transform.Find("Label-MogMsg").GetComponent<UILabel>();
            buttonSetup = transform.Find("Button-Setup").GetComponent<UIButton>();
            buttonExit = transform.Find("Button-Exit").GetComponent<UIButton>();

            EventDelegate.Add(buttonSetup.onClick, OnButtonSetupClicked);
            EventDelegate.Add(buttonExit.onClick, OnButtonExitClicked);
        }

        void OnDestroy()
        {
            // NOTE: EventDelegate.Addで登録したものは、明示的に削除してあげないと登録が残り、２回殺されてエラーになる
            EventDelegate.Remove(buttonSetup.onClick, OnButtonSetupClicked);
            EventDelegate.Remove(buttonExit.onClick, OnButtonExitClicked);

            onButtonSetup = null;
            onButtonExit = null;
        }

        void Update()
        {
            // Regeneration steps once per accumulated second rather than per frame, and the timer
            // resets only after a step.
            nowRecoveryTime += Time.deltaTime;

            if (nowRecoveryTime >= 1 && nowEn <= enMax)
            {
                nowEn += recoveryPoint;
                nowRecoveryTime = 0;
                // Caps at enMax; e.g. with enMax 90, energy 80 plus a step of 30 gives 90.
                nowEn = nowEn >= enMax ? enMax : nowEn;
            }
            // Halves the gap to the target each frame, so from 0 toward a full bar it reads 0.5,
            // 0.75, 0.875 and so on.
            barEn = Mathf.Lerp(barEn, nowEn / enMax, 0.5f);
            enBarImg.fillAmount = barEn;
            enBarMsg.text = (int)nowEn + " / " + enMax.ToString();

            // Shows the quick bar as full whenever nitro items remain and the bar has emptied.
            if (nowNitroNum >= 1 && barQuick <= 0)
            {
                barQuick = 1;
            }

            quickBarImg.fillAmount = barQuick;

            // Pads to four digits, e.g. 42 shows as 0042.
            getCoin.text = string.Format("{0:D4}", nowCoin);

            // Treats nowTime as seconds, e.g. 125 shows as 00:02:05.
            TimeSpan ts = new TimeSpan(0, 0, nowTime);
            timeMsg.text = ts.ToString();

            // This timer is never reset, so after the first threshold the message is chosen again
            // every frame.
            nowMsgTime += Time.deltaTime;

            var recoveryT = recoveryFlag ? 2 : 1;

            if (nowMsgTime >= recoveryT)
            {
                // A full smoothed bar shows the third message and enables the exit button;
                // otherwise the second message shows.
                if (barEn >= 1)
                {
                    nowMsg = mogMsgList[2];
                    buttonExit.enabled = true;
                    buttonExit.isEnabled = true;
                }
                else
                {
                    nowMsg = mogMsgList[1];
                }
            }

            mogMsgLabal.text = nowMsg;
        }
    }
}
