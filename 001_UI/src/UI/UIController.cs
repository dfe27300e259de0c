/*
 * Base for a component that drives a UIView of type T on the same GameObject: Awake gets or adds
 * the view, enabling runs the Show coroutine, disabling calls Hide, and Lock/UnLock forward to the
 * view.
 */
using System.Collections;
using UnityEngine;

namespace UI {
    public abstract class UIController<T> : MonoBehaviour where T : UIView {
        protected T view;

        protected abstract IEnumerator Show();

        protected virtual void Hide() {
            view.Hide();
        }

        public virtual void Lock() {
            view.OnLock();
        }

        public virtual void UnLock() {
            view.OnUnLock();
        }

        private void OnEnable() {
            StartCoroutine(Show());
        }

        private void OnDisable() {
            Hide();
        }

        protected virtual void Awake() {
            view = gameObject.SafeGetOrAddComponent<T>();
        }

        protected virtual void OnDestroy() { }
    }
}
