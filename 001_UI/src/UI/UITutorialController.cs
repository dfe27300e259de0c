/*
 * Pages through a tutorial held in a shared page property. Show resets it to page 2, Next advances
 * it, and once the page passes 12 the end event fires. Skip only raises its own event.
 */
using System.Collections;
using UnityEngine;
using UniRx;
using UnityEngine.Events;

namespace UI
{
    public class UITutorialController : UIController<UITutorialView>
    {
        public const int TUTORIAL_START_PAGE = 2;
        public const int MAX_TUTORIAL_PAGE = 12;

        ReactiveProperty<int> pageProperty = new ReactiveProperty<int>(TUTORIAL_START_PAGE); // 2

        public UnityEvent onClickSkip;

        public UnityEvent onEndTutorial;


        protected override IEnumerator Show()
        {
            // Reset here so that reopening starts at page 2 again rather than where the tutorial
            // stopped.
            pageProperty.Value = TUTORIAL_START_PAGE;
            view.Show(new UITutorialView.Model
            {
                pageProperty = pageProperty,
                onButtonNextClicked = OnButtonNextClicked,
                onButtonSkipClicked = OnButtonSkipClicked,
            });


            yield break;
        }

        void OnButtonNextClicked()
        {
            pageProperty.Value++;

            // Page 4 is never shown: advancing from 3 lands on 5.
            if (pageProperty.Value == 4)
            {
                pageProperty.Value = 5;
            }

            // 指定のページよりインクリメントしたら
            if (pageProperty.Value > MAX_TUTORIAL_PAGE)
            {
                if (onEndTutorial != null)
                {
                    onEndTutorial.Invoke();
                }
            }
        }


        void OnButtonSkipClicked()
        {
            if (onClickSkip != null)
            {
                onClickSkip.Invoke();
            }
        }



    }
}
