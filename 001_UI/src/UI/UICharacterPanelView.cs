/*
 * Binds one reactive int to the depth of the child UIPanel named Panel, so the presenter can move
 * this view above or below other NGUI panels. Show subscribes, Hide disposes, and the lock hooks
 * and Update do nothing.
 */
using UnityEngine;
using UniRx;
using System;

namespace UI
{
    public class UICharacterPanelView : UIView
    {
        public class Model
        {
            public ReactiveProperty<int> panelProperty;
        }

        UIPanel panelNum;

        CompositeDisposable disposables;

        bool cacheExitButtonEnabled;
        bool cacheSetupButtonEnabled;

        public override void Show(object[] input)
        {
            Model model = input[0] as Model;

            disposables = new CompositeDisposable();

            model.panelProperty.Subscribe(panel =>
            {
                // A larger depth draws over a smaller one, e.g. 10 over 5.
                panelNum.depth = panel;
                
            }).AddTo(disposables);


        }

        public override void Hide()
        {
            disposables.SafeDispose();
        }

        public override void OnLock()
        {
        }

        public override void OnUnLock()
        {
        }

        void Awake()
        {
            panelNum = transform.Find("Panel").GetComponent<UIPanel>();
        }

        void OnDestroy()
        {

        }

        void Update()
        {
        }
    }
}
