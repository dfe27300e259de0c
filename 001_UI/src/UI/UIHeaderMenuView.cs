/*
 * Drives the header bar: it shows the player name, a clamped gold amount, heart icons and a
 * life-recovery countdown taken from a Model of reactive properties, and it keeps an ad-free
 * status label updated from a coroutine. Awake finds the child widgets by fixed hierarchy paths
 * and points the two buttons at handlers. Those handlers forward to actions that Show copies from
 * the Model, so Show must run before any click. Hide disposes the subscriptions made in Show and
 * stops the countdown. OnDestroy unhooks the buttons, clears the actions and stops the countdown
 * again.
 */
using System.Collections;
using UnityEngine;
using System;
using MiniJSON;
using UniRx;

namespace UI
{
    public class UIHeaderMenuView : UIView
    {

        /// <summary>
        /// Passed as input[0] to Show. Each property is observed from Show until Hide disposes the
        /// subscriptions; playerNameProperty is read only once.
        /// </summary>
        public class Model
        {
            public UniRx.ReactiveProperty<string> playerNameProperty;
            public UniRx.ReactiveProperty<int> moneyProperty;
            public UniRx.ReactiveProperty<int> lifeProperty;
            public UniRx.ReactiveProperty<float> lifeRecoveryTimeProperty;
            public System.Action onButtonPresentClicked;
            public System.Action onButtonAdReleasedClicked;
        }

        private UILabel playerName;
        private UILabel money;
        private UILabel lifeRecoveryTime;
        private UILabel adReleasedLabel;
        /// <summary>
        /// Awake fills slots 1 to 4 and leaves slot 0 null. The life subscription only ever writes
        /// slots 1 to 3.
        /// </summary>
        private UI2DSprite[] lifeImgArray = new UI2DSprite[5];
        public SpriteLoader spriteLoader4itemAtlas;
        private UIButton buttonPresent;
        private UIButton buttonAdReleased;
        private System.Action onButtonPresent;
        private System.Action onButtonAdReleased;
        private UnityEngine.Coroutine UpdateAdFreeExpireDateCoroutine;
        private UniRx.CompositeDisposable disposables;

        /// <summary>
        /// Inclusive lower and upper bounds for the displayed gold amount.
        /// </summary>
        private int[] moneyMax = { 0, 999999999 };

        public override void Show(object[] input)
        {
            var _Model = input[0] as Model;

            disposables = new UniRx.CompositeDisposable();

            playerName.text = _Model.playerNameProperty.Value;

            // A second Show would otherwise leave two loops writing the same label at different
            // intervals.
            if (UpdateAdFreeExpireDateCoroutine != null)
            {
                StopCoroutine(UpdateAdFreeExpireDateCoroutine);
            }

            UpdateAdFreeExpireDateCoroutine = StartCoroutine(UpdateAdFreeExpireDate());

            _Model.moneyProperty
            .Subscribe(m =>
            {
                // The value is clamped into moneyMax, so -5 shows "0 gold" and 1234567890 shows
                // "999999999 gold".
                m = (m <= moneyMax[0]) ? moneyMax[0] : m;
                m = (m >= moneyMax[1]) ? moneyMax[1] : m;
                money.text = m.ToString() + " gold";
            })
            .AddTo(disposables);

            _Model.lifeProperty
                .Subscribe(l =>
                {
                    // Values of 4 or more draw as 3. All three slots are first reset to
                    // UISys_0101, then slots 1 to l get UISys_0102. For example, l=2 fills slots 1
                    // and 2 and leaves slot 3 reset, and l of 0 or less leaves all three reset.
                    l = l >= 4 ? 3 : l;
                    lifeImgArray[1].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("UISys_0101");
                    lifeImgArray[2].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("UISys_0101");
                    lifeImgArray[3].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("UISys_0101");
                    for (var i = 1; i <= l; i++)
                    {
                        lifeImgArray[i].GetComponent<UI2DSprite>().sprite2D = spriteLoader4itemAtlas.GetSprite("UISys_0102");
                    }
                })
                .AddTo(disposables);

            _Model.lifeRecoveryTimeProperty
                .Subscribe(lrt =>
                {
                    // TimeHMS drops whole hours, so this label shows minutes and seconds only.
                    lifeRecoveryTime.text = TimeHMS(lrt);
                })
                .AddTo(disposables);

            // The button handlers invoke these fields directly, without a null check.
            onButtonPresent = _Model.onButtonPresentClicked;
            onButtonAdReleased = _Model.onButtonAdReleasedClicked;
        }

        /// <summary>
        /// Refreshes the ad-free label until IsAdFreeValid turns false, then writes the sys1 text
        /// and ends. Each pass picks a wait length that matches how precise the shown value is.
        /// </summary>
        private IEnumerator UpdateAdFreeExpireDate()
        {
            GlobalData _GlobalData = GlobalData.Instance;

            // The wait objects are created once and reused on every loop pass, not allocated per
            // yield.
            WaitForSeconds _Wait1hour = new WaitForSeconds(3600);
            WaitForSeconds _Wait1min = new WaitForSeconds(60);
            WaitForSeconds _Wait1sec = new WaitForSeconds(1);

            WaitForSeconds _Wait = null;

            while (true)
            {
                if (!_GlobalData.IsAdFreeValid())
                {
                    adReleasedLabel.text = LocalizedDataManager.GetText("sys1");
                    break;
                }


                string _Text = string.Empty;

                TimeSpan _Diff = _GlobalData.AdFreeExpireDateUTC - DateTime.UtcNow;
                // If more than a day is left, it shows the local expiry date and waits an hour. If
                // more than an hour is left, it shows hh:mm and waits a minute. Otherwise it shows
                // mm:ss and waits a second. For example, 3h25m10s left gives "03:25" and the next
                // refresh in 60 s.
                if (_Diff > TimeSpan.FromDays(1))
                {
                    DateTime _LocalTime = _GlobalData.AdFreeExpireDateLocal;
                    _Text = LocalizedDataManager.GetText("sys55").Replace("<tag:string>", _LocalTime.ToString("yyyy/MM/dd"));
                    _Wait = _Wait1hour;
                }
                else if (_Diff > TimeSpan.FromHours(1))
                {
                    // In this branch the remaining time is at most one day, so the Hours component
                    // holds the full hour count.
                    string _DiffTime = string.Format("{0:D2}:{1:D2}", _Diff.Hours, _Diff.Minutes);
                    _Text = LocalizedDataManager.GetText("sys56").Replace("<tag:string>", _DiffTime);
                    _Wait = _Wait1min;
                }
                else
                {
                    // With 4 min 7 s left, this gives "04:07" and the label refreshes every
                    // second.
                    string _DiffTime = string.Format("{0:D2}:{1:D2}", _Diff.Minutes, _Diff.Seconds);
                    _Text = LocalizedDataManager.GetText("sys56").Replace("<tag:string>", _DiffTime);
                    _Wait = _Wait1sec;
                }

                adReleasedLabel.text = _Text;
                yield return _Wait;
            }
        }

        /// <summary>
        /// Only the subscriptions and the countdown stop here; the button actions stay assigned.
        /// </summary>
        public override void Hide()
        {
            disposables.SafeDispose();
            if (UpdateAdFreeExpireDateCoroutine != null)
            {
                StopCoroutine(UpdateAdFreeExpireDateCoroutine);
            }
        }

        public void OnButtonPresentClicked()
        {
            onButtonPresent();
        }

        public void OnButtonAdReleasedClicked()
        {
            onButtonAdReleased();
        }

        // UILabel 更新用関数
        public string TimeHMS(float ss)
        {
            // Whole hours are discarded by the modulo and never used. For example, 3725.9 s leaves
            // 125.9, which gives m=2 and s=5, so the result is "02:05".
            float h = ss / 3600;
            ss %= 3600;
            float m = Mathf.Floor(ss / 60);
            ss %= 60;
            float s = Mathf.Floor(ss);

            // The three format sections cover positive, negative and zero values, so a negative
            // value prints in brackets, such as "[01]".
            return m.ToString("00;[00];00") + ":" + s.ToString("00;[00];00");
        }

        #region UnityEvent

        /// <summary>
        /// Widgets are found by fixed child paths. If a prefab path changes, Find returns null and
        /// the GetComponent call throws.
        /// </summary>
        private void Awake()
        {
            playerName = transform.Find("WindowName/Label").GetComponent<UILabel>();
            money = transform.Find("WindowMoney/Label").GetComponent<UILabel>();
            lifeImgArray[1] = transform.Find("WindowLife/Hart1").GetComponent<UI2DSprite>();
            lifeImgArray[2] = transform.Find("WindowLife/Hart2").GetComponent<UI2DSprite>();
            lifeImgArray[3] = transform.Find("WindowLife/Hart3").GetComponent<UI2DSprite>();
            lifeImgArray[4] = transform.Find("WindowLife/Hart4").GetComponent<UI2DSprite>();
            lifeRecoveryTime = transform.Find("WindowPre/LabelLifeRecoveryTime").GetComponent<UILabel>();

            // Supplies the filled and empty heart sprites used by the life subscription.
            spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/UIRTSysAtlas");

            adReleasedLabel = transform.Find("WindowLife/ButtonAdReleased/LabelAdReleased").GetComponent<UILabel>();
            buttonPresent = transform.Find("WindowPre/ButtonPre").GetComponent<UIButton>();
            buttonAdReleased = transform.Find("WindowLife/ButtonAdReleased").GetComponent<UIButton>();

            EventDelegate.Add(buttonPresent.onClick, OnButtonPresentClicked);
            EventDelegate.Add(buttonAdReleased.onClick, OnButtonAdReleasedClicked);
        }

        /// <summary>
        /// OnDestroy does not dispose the subscriptions; that only happens in Hide.
        /// </summary>
        private void OnDestroy()
        {
            EventDelegate.Remove(buttonPresent.onClick, OnButtonPresentClicked);
            EventDelegate.Remove(buttonAdReleased.onClick, OnButtonAdReleasedClicked);

            onButtonPresent = null;
            onButtonAdReleased = null;
            if (UpdateAdFreeExpireDateCoroutine != null)
            {
                StopCoroutine(UpdateAdFreeExpireDateCoroutine);
            }

        }

        #endregion
    }
}
