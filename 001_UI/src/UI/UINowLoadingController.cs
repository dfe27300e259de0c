/*
 * Shows the loading screen by handing the view two reactive properties. Setting LoadPercentage
 * later changes the same property object the view holds, so progress updates without calling Show
 * again.
 */
using UnityEngine;
using System.Collections;
using UniRx;

namespace UI
{
    public class UINowLoadingController : UIController<UINowLoadingView>
    {

        ReactiveProperty<float> loadDataProperty = new ReactiveProperty<float>(0);
        /// <summary>
        /// No member here changes this value, so the view always gets 300 from this controller.
        /// </summary>
        ReactiveProperty<int> panelDapthProperty = new ReactiveProperty<int>(300);

        /// <summary>
        /// ロード進行度 0 --- 1
        /// </summary>
        public float LoadPercentage { get { return loadDataProperty.Value; } set { loadDataProperty.Value = value; } }

        protected override IEnumerator Show()
        {
            view.Show(new UINowLoadingView.Model
            {
                loadDataProperty = loadDataProperty,
                panelDapthProperty = panelDapthProperty,
            });

            yield break;
        }

    }
}
