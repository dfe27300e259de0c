/*
 * Pages through a tutorial of numbered scene objects driven by pageProperty. Awake finds the
 * objects named 001 to 013, hides them, and hooks the Next and Skip buttons. Each page value shows
 * the character animation on pages 1 to 3 and hides the Skip button on pages 1 and 2. For pages up
 * to 12 it also shows only the current page object. Clicks forward to the Model actions stored in
 * Show.
 */
using System;
using UniRx;
using UnityEngine;

namespace UI
{
    public class UITutorialView : UIView
    {
        public class Model
        {
            /// <summary>
            /// Values above 12 still update the animation and the Skip button but leave the page
            /// objects as they were.
            /// </summary>
            public ReactiveProperty<int> pageProperty = null;

            public Action onButtonNextClicked = null;
            public Action onButtonSkipClicked = null;
        }

        /// <summary>
        /// Slot 0 is never filled; slots 1 to 13 are set in Awake.
        /// </summary>
        private GameObject[] TutorialGobjArray = new GameObject[14];
        private GameObject buttonSkipObj;
        private GameObject mogChanAniObj;

        private UIButton buttonNext;
        private UIButton buttonSkip;
       
        private Action onButtonNext = null;
        private Action onButtonSkip = null;

        private CompositeDisposable disposables = null;
        
        public override void Show(object[] input)
        {
            Model model = input[0] as Model;
            
            disposables = new CompositeDisposable();
            
            // Subscribing pushes the current page at once, then each later change.
            model.pageProperty.Subscribe(
                page =>
                {
                    if (page == 1 || page == 2 || page == 3)
                    {
                        mogChanAniObj.SetActive(true);
                    }
                    else 
                    {
                        mogChanAniObj.SetActive(false);
                    }

                    if (page == 1 || page == 2)
                    {
                        buttonSkipObj.SetActive(false);
                    }
                    else
                    {
                        buttonSkipObj.SetActive(true);
                    }

                    // A page above 12 leaves the last shown page visible.
                    if (page <= 12)
                    {
                        // All twelve are hidden first, so only the current page stays on, whatever
                        // page came before.
                        for (int i = 1; i <= 12; i++)
                        {
                            TutorialGobjArray[i].SetActive(false);
                        }
                        TutorialGobjArray[page].SetActive(true);
                    }
                    
                }
            ).AddTo(disposables);

            // Stored once per Show and invoked by the click handlers below.
            onButtonNext = model.onButtonNextClicked;
            onButtonSkip = model.onButtonSkipClicked;
        }

        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public void OnButtonNextClicked()
        {
            onButtonNext();
        }

        public void OnButtonSkipClicked()
        {
            onButtonSkip();
        }
        
        void Awake()
        {
            for (int i = 1; i <= 13; ++i) 
            {
                // Names are padded to three digits, so 7 becomes "007". GameObject.Find returns
                // only active objects, so these must be active when Awake runs.
                TutorialGobjArray[i] = GameObject.Find(i.ToString().PadLeft(3, '0'));
                TutorialGobjArray[i].SetActive(false);
            }

            buttonNext = transform.Find("ButtonNext").GetComponent<UIButton>();
            buttonSkip = transform.Find("ButtonSkip").GetComponent<UIButton>();

            EventDelegate.Add(buttonNext.onClick, OnButtonNextClicked);
            EventDelegate.Add(buttonSkip.onClick, OnButtonSkipClicked);

            // Found by a scene-wide name, while the button component above came from this view's
            // own child of that name.
            buttonSkipObj = GameObject.Find("ButtonSkip");
            mogChanAniObj = transform.Find("UITutorialMogChanAni").gameObject;
        }

        void OnDestroy()
        {
            EventDelegate.Remove(buttonNext.onClick, OnButtonNextClicked);
            EventDelegate.Remove(buttonSkip.onClick, OnButtonSkipClicked);

            onButtonNext = null;
            onButtonSkip = null;
        }
    }
}
