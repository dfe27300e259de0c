/*
 * Plays the start effect for a fixed time and then reports completion. Show resets the timer,
 * stores the Model's action, and turns the Ani object on or off from startProperty. Update adds
 * the frame time and, once 4.5 seconds have passed, hides the object and calls the action.
 */
using System;
using UniRx;
using UnityEngine;

namespace UI
{
    public class UIStartView : UIView
    {
        public class Model
        {
            public ReactiveProperty<bool> startProperty = null;

            public Action onStartFxDone = null;
        }
  
        private GameObject startObj;

        /// <summary>
        /// Seconds since the last Show, which resets it to 0.
        /// </summary>
        float nowTime = 0;

        private Action onStartFxDone = null;
      
        public override void Show(object[] input)
        {
            Model model = input[0] as Model;

            onStartFxDone = model.onStartFxDone;
            
            startObj.SetActive(model.startProperty.Value);
            nowTime = 0;
        }

        public override void Hide()
        {
            onStartFxDone = null;
        }

        public override void OnLock()
        {
        }

        public override void OnUnLock()
        {
        }

        private void Awake()
        {
            // GameObject.Find searches the whole scene, not just this view, and returns only
            // active objects.
            startObj = GameObject.Find("Ani");
        }

        void OnDestroy()
        {
        }

        void Update()
        {
            nowTime += Time.deltaTime;

            // The branch keeps running every frame after 4.5 seconds. Clearing the action after
            // its call keeps the same action from being invoked again.
            if (nowTime >= 4.5f)
            {
                startObj.SetActive(false);
                onStartFxDone.Call();
                onStartFxDone = null;
            }
        }
    }
}
