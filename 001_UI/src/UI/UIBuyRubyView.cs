/*
 * Drives a purchase screen with two offers, indexed 0 and 1, and shows prices for three in-app
 * products. Show reads a Model from input[0]. It subscribes to three reactive ints to recolour the
 * offer buttons, swap the offer image and messages, and print the owned count. It then fills the
 * three price labels and stores the model's callbacks. Awake caches child widgets by path and
 * routes NGUI events to the public handlers, which forward to those callbacks. Hide disposes the
 * subscriptions, and OnLock and OnUnLock show or hide a blocking panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using System;
using UnityEngine.Purchasing;

namespace UI
{
    public class UIBuyRubyView : UIView
    {
        /// <summary>
        /// Passed as input[0] to Show. selectNowProperty indexes two-element arrays, so its value
        /// must stay 0 or 1.
        /// </summary>
        public class Model
        {
            public ReactiveProperty<int> getRubyNowProperty;
            public ReactiveProperty<int> getRubyBuyProperty;
            public ReactiveProperty<int> selectNowProperty;
            public Action onButtonTabColorClicked;
            public Action onButtonTabMachineClicked;
            public Action onButtonTabRubyClicked;
            public Action onButtonDecisionClicked;
            public Action onButtonReturnClicked;
            public Action onButtonRubyClicked;
            public Action onToggleRuby_1;
            public Action onToggleRuby_4;
            public Action onToggleRuby_9;
            public Action onButtonCoinClicked;

            /// <summary>
            /// Show expects exactly three products, in the order of toggles 1, 4 and 9; any other
            /// count leaves the price labels unchanged.
            /// </summary>
            public Product[] IAPProducts;
        }

        // 表示する文字列を列挙します。
        string[] dataMsg1Array = { "sys13", "sys14" };
        /// <summary>
        /// Indexed by the selected offer, like the array above. Entry 0 gets its &lt;tag:string&gt;
        /// placeholder filled from getRubyBuyProperty; entry 1 is shown as is.
        /// </summary>
        string[] dataMsg2Array = { "sys39", "sys16" };

        public SpriteLoader spriteLoader4itemAtlas;

        /// <summary>
        /// imageObj and bgSpr are indexed by offer number, matching the value of selectNowProperty.
        /// </summary>
        GameObject[] imageObj = new GameObject[2];
        UI2DSprite[] bgSpr = new UI2DSprite[2];
        UILabel[] getRubyNow = new UILabel[2];
        UILabel dataMsg1;
        UILabel dataMsg2;
        /// <summary>
        /// Index i of toggleRuby and labelRuby matches IAPProducts[i] and the localisation key
        /// r(i+1).
        /// </summary>
        UIToggle[] toggleRuby = new UIToggle[3];
        UILabel[] labelRuby = new UILabel[3];
        UIButton buttonTabColor;
        UIButton buttonTabMachine;
        UIButton buttonTabRuby;
        UIButton buttonDecision;
        UIButton buttonReturn;
        UIButton buttonRuby;
        UIButton buttonCoin;
        GameObject lockPanel;

        /// <summary>
        /// Copied from the model in Show; the public handlers call whatever the most recent Show
        /// stored.
        /// </summary>
        Action onButtonTabColor;
        Action onButtonTabMachine;
        Action onButtonTabRuby;
        Action onButtonDecision;
        Action onButtonReturn;
        Action onButtonRuby;
        Action onButtonCoin;
        Action onToggleRuby_1;
        Action onToggleRuby_4;
        Action onToggleRuby_9;

        /// <summary>
        /// Created anew in each Show and disposed in Hide, so calls are expected to alternate Show,
        /// Hide.
        /// </summary>
        CompositeDisposable disposables;

        public override void Show(object[] input)
        {
            Model model = input[0] as Model;

            disposables = new CompositeDisposable();
            // ReactiveProperty emits its current value on subscribe, so this sets the initial
            // state at once and runs again on each change.
            model.selectNowProperty.Subscribe(menu =>
            {
                // Both backgrounds are reset to the same unselected colour first, so only the
                // chosen one ends up highlighted.
                bgSpr[0].color = new Color(0.0f, 0.09803922f, 0.09803922f);
                bgSpr[1].color = new Color(0.0f, 0.09803922f, 0.09803922f);

                // Value 1 shows the second image with an amber highlight. Every other value takes
                // the else branch, but only 0 is in range for the arrays.
                if (menu == 1)
                {
                    imageObj[0].SetActive(false);
                    imageObj[1].SetActive(true);

                    bgSpr[menu].color = new Color(0.9411765f, 0.6784314f, 0.0f);
                }
                else
                {
                    imageObj[0].SetActive(true);
                    imageObj[1].SetActive(false);

                    bgSpr[menu].color = new Color(1.0f, 0.0f, 0.0f);
                }

                dataMsg1.text = LocalizedDataManager.GetText(dataMsg1Array[menu]);

                // For offer 0 the second message is written by the getRubyBuyProperty subscription
                // instead, because that text needs the count filled in.
                if (menu == 1)
                {
                    dataMsg2.text = LocalizedDataManager.GetText(dataMsg2Array[menu]);
                }

            }).AddTo(disposables);
            model.getRubyNowProperty.Subscribe(ruby =>
            {
                // 所持ルビー数の更新。
                getRubyNow[0].text = string.Format("{0:D2} " + LocalizedDataManager.GetText("sys20"), ruby);
                // D2 pads to at least two digits, so 5 shows as 05 followed by the localised unit;
                // both labels get the same text.
                getRubyNow[1].text = string.Format("{0:D2} " + LocalizedDataManager.GetText("sys20"), ruby);

            }).AddTo(disposables);
            // Fills the placeholder of key sys39 with the count. For example, 4 replaces
            // <tag:string> with 4. Nothing is written while offer 1 is selected.
            model.getRubyBuyProperty.Subscribe(num =>
            {
                if (model.selectNowProperty.Value == 0)
                {
                    dataMsg2.text = LocalizedDataManager.GetText(dataMsg2Array[0]).Replace("<tag:string>", num.ToString());
                }

            }).AddTo(disposables);

            // プロダクト情報の取得。
            UpdateRubyPrice(model.IAPProducts);

            onButtonTabColor = model.onButtonTabColorClicked;
            onButtonTabMachine = model.onButtonTabMachineClicked;
            onButtonTabRuby = model.onButtonTabRubyClicked;
            onButtonDecision = model.onButtonDecisionClicked;
            onButtonReturn = model.onButtonReturnClicked;
            onButtonRuby = model.onButtonRubyClicked;
            onButtonCoin = model.onButtonCoinClicked;
            onToggleRuby_1 = model.onToggleRuby_1;
            onToggleRuby_4 = model.onToggleRuby_4;
            onToggleRuby_9 = model.onToggleRuby_9;
            // ロックパネル。
            lockPanel.SetActive(false);
        }
        /// <summary>
        /// Writes each product's price into its toggle label. Null or a count other than three
        /// returns with the labels as they were.
        /// </summary>
        void UpdateRubyPrice(Product[] i_Products)
        {
            // データがないならば抜けます。
            if (i_Products == null ||
                i_Products.Length != 3)
            {
                return;
            }

            // The currency of the first product is used for all three labels.
            string currency = GetCurrency(i_Products[0].metadata.isoCurrencyCode);

            for (int i = 0; i < 3; i++)
            {
                // For example, a localizedPrice of 120 with code JPY gives "120 円", which replaces
                // <tag:string> in the text for key r1 when i is 0.
                string strCost = i_Products[i].metadata.localizedPrice + " " + currency;
                labelRuby[i].text = LocalizedDataManager.GetText("r" + (i + 1)).Replace("<tag:string>", strCost);
            }
        }

        /// <summary>
        /// ISOコードから通貨の記号取得（足りないものは適時 case に足して下さい）。
        /// </summary>
        string GetCurrency(string i_ISOCode)
        {
            // A code with no case below is returned unchanged, so USD stays USD.
            string ret = i_ISOCode;

            switch (i_ISOCode)
            {
                case "JPY":
                    ret = "円";
                    break;
            }

            return ret;
        }

        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public override void OnLock()
        {
            lockPanel.SetActive(true);
        }

        public override void OnUnLock()
        {
            lockPanel.SetActive(false);
        }

        /// <summary>
        /// Each button handler forwards to the model action stored by the last Show.
        /// </summary>
        public void OnButtonTabColorClicked()
        {
            onButtonTabColor.Call();
        }

        public void OnButtonTabRubyClicked()
        {
            onButtonTabRuby.Call();
        }

        public void OnButtonTabMachineClicked()
        {
            onButtonTabMachine.Call();
        }

        public void OnButtonDecisionClicked()
        {
            onButtonDecision.Call();
        }

        public void OnButtonReturnClicked()
        {
            onButtonReturn.Call();
        }

        public void OnButtonRubyClicked()
        {
            onButtonRuby.Call();
        }

        public void OnButtonCoinClicked()
        {
            onButtonCoin.Call();
        }

        /// <summary>
        /// Wired to toggle onChange in Awake, so these run when a toggle's state changes rather
        /// than on clicks.
        /// </summary>
        public void OnToggleRubyClicked_1()
        {
            onToggleRuby_1.Call();
        }

        public void OnToggleRubyClicked_4()
        {
            onToggleRuby_4.Call();
        }

        public void OnToggleRubyClicked_9()
        {
            onToggleRuby_9.Call();
        }

        /// <summary>
        /// Caches child widgets by fixed paths under this transform; a renamed prefab child makes
        /// GetComponent run on null and throw.
        /// </summary>
        void Awake()
        {
            // Atlas を生成します。
            spriteLoader4itemAtlas = new SpriteLoader("AtlasOnRealTime/MachineSelecAtlas");

            // GameObject.Find searches the whole scene and returns only active objects, unlike the
            // transform.Find lookups below, which search this view's children.
            imageObj[0] = GameObject.Find("ImgRuby");
            imageObj[1] = GameObject.Find("ImgCoin");
            getRubyNow[0] = transform.Find("TabMachineFrame/RubyNow1/LabelNow").GetComponent<UILabel>();
            getRubyNow[1] = transform.Find("TabMachineFrame/RubyNow2/LabelNow").GetComponent<UILabel>();
            bgSpr[0] = transform.Find("TabMachineFrame/Ruby/ButtonRuby/bg").GetComponent<UI2DSprite>();
            bgSpr[1] = transform.Find("TabMachineFrame/Coin/ButtonCoin/bg").GetComponent<UI2DSprite>();
            dataMsg1 = transform.Find("Msg/Label").GetComponent<UILabel>();
            dataMsg2 = transform.Find("Msg2/Label").GetComponent<UILabel>();
            buttonTabColor = transform.Find("TabMachineFrame/TabColor/ButtonBg").GetComponent<UIButton>();
            buttonTabMachine = transform.Find("TabMachineFrame/TabMachine/ButtonBg").GetComponent<UIButton>();
            buttonTabRuby = transform.Find("TabMachineFrame/TabRuby/ButtonBg").GetComponent<UIButton>();
            buttonDecision = transform.Find("ButtonDecision").GetComponent<UIButton>();
            buttonReturn = transform.Find("ButtonReturn").GetComponent<UIButton>();
            buttonRuby = transform.Find("TabMachineFrame/Ruby/ButtonRuby").GetComponent<UIButton>();
            buttonCoin = transform.Find("TabMachineFrame/Coin/ButtonCoin").GetComponent<UIButton>();
            toggleRuby[0] = transform.Find("TabMachineFrame/Ruby/Toggle1").GetComponent<UIToggle>();
            toggleRuby[1] = transform.Find("TabMachineFrame/Ruby/Toggle4").GetComponent<UIToggle>();
            toggleRuby[2] = transform.Find("TabMachineFrame/Ruby/Toggle9").GetComponent<UIToggle>();
            labelRuby[0] = transform.Find("TabMachineFrame/Ruby/Toggle1/Label").GetComponent<UILabel>();
            labelRuby[1] = transform.Find("TabMachineFrame/Ruby/Toggle4/Label").GetComponent<UILabel>();
            labelRuby[2] = transform.Find("TabMachineFrame/Ruby/Toggle9/Label").GetComponent<UILabel>();
            lockPanel = transform.Find("BgForLock").gameObject;

            // Handlers are attached once here, so they persist across Show and Hide cycles until
            // OnDestroy.
            EventDelegate.Add(buttonTabColor.onClick, OnButtonTabColorClicked);
            EventDelegate.Add(buttonTabMachine.onClick, OnButtonTabMachineClicked);
            EventDelegate.Add(buttonTabRuby.onClick, OnButtonTabRubyClicked);
            EventDelegate.Add(buttonDecision.onClick, OnButtonDecisionClicked);
            EventDelegate.Add(buttonReturn.onClick, OnButtonReturnClicked);
            EventDelegate.Add(buttonRuby.onClick, OnButtonRubyClicked);
            EventDelegate.Add(buttonCoin.onClick, OnButtonCoinClicked);
            EventDelegate.Add(toggleRuby[0].onChange, OnToggleRubyClicked_1);
            EventDelegate.Add(toggleRuby[1].onChange, OnToggleRubyClicked_4);
            EventDelegate.Add(toggleRuby[2].onChange, OnToggleRubyClicked_9);
        }

        /// <summary>
        /// Detaches the handlers added in Awake and clears the stored button callbacks.
        /// </summary>
        void OnDestroy()
        {
            EventDelegate.Remove(buttonTabColor.onClick, OnButtonTabColorClicked);
            EventDelegate.Remove(buttonTabMachine.onClick, OnButtonTabMachineClicked);
            EventDelegate.Remove(buttonTabRuby.onClick, OnButtonTabRubyClicked);
            EventDelegate.Remove(buttonDecision.onClick, OnButtonDecisionClicked);
            EventDelegate.Remove(buttonReturn.onClick, OnButtonReturnClicked);
            EventDelegate.Remove(buttonRuby.onClick, OnButtonRubyClicked);
            EventDelegate.Remove(buttonCoin.onClick, OnButtonCoinClicked);
            EventDelegate.Remove(toggleRuby[0].onChange, OnToggleRubyClicked_1);
            EventDelegate.Remove(toggleRuby[1].onChange, OnToggleRubyClicked_4);
            EventDelegate.Remove(toggleRuby[2].onChange, OnToggleRubyClicked_9);

            onButtonTabColor = null;
            onButtonTabMachine = null;
            onButtonTabRuby = null;
            onButtonDecision = null;
            onButtonReturn = null;
            onButtonRuby = null;
            onButtonCoin = null;
        }
    }
}
