/*
 * Plays a winnings count-up: the gold just won drains from one label into the header money total
 * over several frames, with a coin animation and coin sounds, and then the exit callback runs.
 * Show reads both amounts from the model, sets the per-frame step, and starts the UpdateShow
 * coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.U2D;

namespace UI
{
    public class UIWinningsView : UIView
    {
        public SpriteLoader spriteLoader4itemAtlas;

        public class Model
        {
            public ReactiveProperty<int> getGoldNowProperty;
            public ReactiveProperty<int> moneyProperty;

            public Action onButtonExitClicked;
        }

        int getGold;
        int nowGold;

        /// <summary>
        /// Index 1 is the cap applied to the header total during the count-up.
        /// </summary>
        int[] moneyMax = new int[] { 0, 999999999 };

        int headerNowGold;
        UILabel nowGoldLabel;
        UILabel money;

        int reduced;

        UIButton buttonExit;
        Action onButtonExit;

        CompositeDisposable disposables;
        GameObject CoinAnim;

        public override void Show(object[] input)
        {
            var model = input[0] as Model;
            disposables = new CompositeDisposable();

            headerNowGold = model.moneyProperty.Value;
            money.text = headerNowGold.ToString() + " gold";

            getGold = model.getGoldNowProperty.Value;
            nowGold = model.getGoldNowProperty.Value;

            // The step is 1% of the winnings, truncated, with a minimum of 1. For example, 250
            // gold gives a step of 2; 50 gold gives 0.5, which truncates to 0 and is raised to 1.
            reduced = Mathf.Max((int)(getGold * 0.01), 1);

            onButtonExit = model.onButtonExitClicked;

            StartCoroutine(UpdateShow());
        }

        public void OnTouch_MachineButton(int inMachineID)
        {
        }

        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public void OnButtonExitClicked()
        {
        }

        void Awake()
        {
            spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/MachineSelecAtlas");

            nowGoldLabel = transform.Find("Panel/Label_Gold").GetComponent<UILabel>();
            buttonExit = transform.Find("Panel/ButtonExit").GetComponent<UIButton>();
            money = transform.Find("Panel/UIHeaderMenu/WindowMoney/Label").GetComponent<UILabel>();

            EventDelegate.Add(buttonExit.onClick, OnButtonExitClicked);

            CoinAnim = this.transform.Find("Panel/CoinMove_Ani").gameObject;
            CoinAnim.SafeSetActive(false);
        }

        void OnDestroy()
        {
            EventDelegate.Remove(buttonExit.onClick, OnButtonExitClicked);
            onButtonExit = null;
        }

        private IEnumerator UpdateShow()
        {
            nowGoldLabel.text = nowGold.ToString();

            yield return new WaitForSeconds(1.0f);

            CoinAnim.SafeSetActive(true);

            float _fSETime = Time.time;

            // Each frame moves one step from nowGold to the header total, capping the header at
            // moneyMax[1]. If nowGold starts at 0, the loop is skipped.
            while (nowGold != 0)
            {
                // When the last step overshoots, for example 251 drained by 2 reaches -1, the next
                // pass sets nowGold to 0 and the loop ends.
                if (nowGold <= 0)
                {
                    nowGold = 0;
                }
                else if (nowGold != 0)
                {
                    headerNowGold += reduced;
                    headerNowGold = headerNowGold >= moneyMax[1] ? moneyMax[1] : headerNowGold;
                    money.text = headerNowGold.ToString() + " gold";

                    nowGold -= reduced;
                }

                nowGoldLabel.text = nowGold.ToString();

                // The coin sound replays after a random gap of 0.075 to 0.15 seconds rather than
                // every frame.
                if (Time.time > _fSETime)
                {
                    SoundManager.Instance.PlaySEReuse(eSoundEffect.ID025_GetCoin, false);
                    _fSETime = Time.time + UnityEngine.Random.Range(0.075f, 0.15f);
                }

                yield return null;
            }

            CoinAnim.SafeSetActive(false);

            yield return new WaitForSeconds(1.0f);
            // Runs one second after the count-up finishes; this is where the exit callback from
            // the model is invoked.
            onButtonExit();
        }
    }
}
