/*
 * Shows a two-choice dialog whose layout comes from patternProperty. A value of 1 uses the
 * PanelRuby buttons, 2 or more uses the plain panel (PanelSelect, or PanelSelect2 for the
 * Decorated type), and 0 hides both. Setup looks up the children of the chosen panel and binds all
 * four buttons. It runs in Awake and again at the start of every Show, so the references follow
 * the Model's windowType. Captions come from the selectList row at the pattern index and go
 * through LocalizedDataManager. Unlike the other popups, the properties are read once instead of
 * being subscribed to.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace UI
{
    public class UIPopSelectWindowView : UIView
    {
        public class Model
        {
            public ReactiveProperty<string> msgProperty = null;
            /// <summary>
            /// Both the layout switch and the index into selectList, so selectList needs a row at
            /// this index, even for 0, where no captions are used.
            /// </summary>
            public ReactiveProperty<int> patternProperty = null;

            /// <summary>
            /// Each row holds text keys, with the yes caption first and the no caption second.
            /// </summary>
            public List<List<string>> selectList = null;

            public Action onButtonYesRubyClicked = null;
            public Action onButtonNoRubyClicked = null;
            public Action onButtonYesClicked = null;
            public Action onButtonNoClicked = null;

            /// <summary>
            /// Decorated makes Setup use PanelSelect2 instead of PanelSelect; it does not change
            /// the PanelRuby layout.
            /// </summary>
            public eWindowType windowType = eWindowType.Normal;

            /// <summary>
            /// Applied only for pattern 2 or more with the Normal type. The message label gets 40
            /// less, so 650 gives 610.
            /// </summary>
            public int windowWidth = 650;
        }

        public enum eWindowType
        {
            Normal,
            Decorated
        }

        private GameObject msgRubyObj;
        private GameObject msgObj;
        private UILabel yesRubyLabel;
        private UILabel noRubyLabel;
        private UILabel yesLabel;
        private UILabel noLabel;
        private UILabel msgLabel;
        private UI2DSprite window2DSpr;
        private UIButton buttonYesRuby;
        private UIButton buttonNoRuby;
        private UIButton buttonYes;
        private UIButton buttonNo;

        private Action onButtonYesRuby = null;
        private Action onButtonNoRuby = null;
        private Action onButtonYes = null;
        private Action onButtonNo = null;

        private CompositeDisposable disposables = null;

        public override void Show(object[] input)
        {
            Model model = input[0] as Model;

            // Runs before any cached reference is used, because Awake or the previous Show may
            // have bound the other panel.
            Setup(model.windowType);

            disposables = new CompositeDisposable();

            // Read before the pattern check, so the row lookup happens for every pattern.
            List<string> select = model.selectList[model.patternProperty.Value];

            if (model.patternProperty.Value == 1)
            {
                msgRubyObj.SetActive(true);
                msgObj.SetActive(false);

                yesRubyLabel.text = LocalizedDataManager.GetText(select[0]);
                noRubyLabel.text = LocalizedDataManager.GetText(select[1]);
            }
            else if (model.patternProperty.Value >= 2)
            {
                // A Decorated window keeps the sprite width set on its own panel.
                if (model.windowType == eWindowType.Normal)
                {
                    window2DSpr.width = model.windowWidth;
                    msgLabel.width = model.windowWidth - 40;
                }
                
                msgRubyObj.SetActive(false);
                msgObj.SetActive(true);

                yesLabel.text = LocalizedDataManager.GetText(select[0]);
                noLabel.text = LocalizedDataManager.GetText(select[1]);
            }
            else
            {
                msgRubyObj.SetActive(false);
                msgObj.SetActive(false);
            }

            // msgLabel belongs to the plain or decorated panel, so with pattern 1 the text is
            // written to a panel that is hidden.
            msgLabel.text = model.msgProperty.Value;

            // Stored once per Show; each click handler below invokes the matching stored action.
            onButtonYesRuby = model.onButtonYesRubyClicked;
            onButtonNoRuby = model.onButtonNoRubyClicked;
            onButtonYes = model.onButtonYesClicked;
            onButtonNo = model.onButtonNoClicked;
        }


        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public void OnButtonYesRubyClicked()
        {
            onButtonYesRuby();
        }

        public void OnButtonNoRubyClicked()
        {
            onButtonNoRuby();
        }

        public void OnButtonYesClicked()
        {
            onButtonYes();
        }

        public void OnButtonNoClicked()
        {
            onButtonNo();
        }



        /// <summary>
        /// Re-resolves every child reference for the given type. The PanelRuby lookups are the same
        /// for both types.
        /// </summary>
        private void Setup(eWindowType i_eWindowType = eWindowType.Normal)
        {
            string panelname = (i_eWindowType == eWindowType.Decorated) ? "PanelSelect2" : "PanelSelect";

            msgRubyObj = transform.Find("PanelRuby").gameObject;
            msgObj = transform.Find(panelname).gameObject;

            yesRubyLabel = transform.Find("PanelRuby/ButtonYes/Label").GetComponent<UILabel>();
            noRubyLabel = transform.Find("PanelRuby/ButtonNo/Label").GetComponent<UILabel>();
            yesLabel = transform.Find(panelname + "/ButtonYes/Label").GetComponent<UILabel>();
            noLabel = transform.Find(panelname + "/ButtonNo/Label").GetComponent<UILabel>();
            msgLabel = transform.Find(panelname + "/Label").GetComponent<UILabel>();
            window2DSpr = transform.Find(panelname + "/Window").GetComponent<UI2DSprite>();

            buttonYesRuby = transform.Find("PanelRuby/ButtonYes").GetComponent<UIButton>();
            buttonNoRuby = transform.Find("PanelRuby/ButtonNo").GetComponent<UIButton>();
            buttonYes = transform.Find(panelname + "/ButtonYes").GetComponent<UIButton>();
            buttonNo = transform.Find(panelname + "/ButtonNo").GetComponent<UIButton>();

            // NGUI's EventDelegate.Set replaces the click list instead of appending to it, so
            // calling Setup on every Show does not stack duplicate handlers.
            EventDelegate.Set(buttonYesRuby.onClick, OnButtonYesRubyClicked);
            EventDelegate.Set(buttonNoRuby.onClick, OnButtonNoRubyClicked);
            EventDelegate.Set(buttonYes.onClick, OnButtonYesClicked);
            EventDelegate.Set(buttonNo.onClick, OnButtonNoClicked);
        }

        void Awake()
        {
            // Binds the Normal panel up front; Show calls Setup again with the Model's type.
            Setup(eWindowType.Normal);
        }

        void OnDestroy()
        {
            // Unhooks the buttons bound by the most recent Setup call.
            EventDelegate.Remove(buttonYesRuby.onClick, OnButtonYesRubyClicked);
            EventDelegate.Remove(buttonNoRuby.onClick, OnButtonNoRubyClicked);
            EventDelegate.Remove(buttonYes.onClick, OnButtonYesClicked);
            EventDelegate.Remove(buttonNo.onClick, OnButtonNoClicked);

            onButtonYesRuby = null;
            onButtonNoRuby = null;
            onButtonYes = null;
            onButtonNo = null;
        }
    }
}
