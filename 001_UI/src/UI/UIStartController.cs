/*
 * Shows the start effect with the start flag already true. When the view reports that the effect
 * is done, this UI pops itself and marks the game scene ready to start.
 */
using System.Collections;
using UnityEngine;
using UniRx;

namespace UI
{
    public class UIStartController : UIController<UIStartView>
    {

        protected override IEnumerator Show()
        {

            ReactiveProperty<bool> startProperty = new ReactiveProperty<bool>(true);

            view.Show(new UIStartView.Model
            {
                startProperty = startProperty,
                onStartFxDone = OnStartFxDone,
            });

            yield break;
        }

        private void OnStartFxDone()
        {
            UIHandler.Pop();
            GameSceneData.Instance.isReadyToStart = true;
        }

    }
}
