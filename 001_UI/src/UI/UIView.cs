/*
 * Base view for UIController: Show is required; Hide and lock hooks do nothing by default.
 */
using UnityEngine;

namespace UI {
    public abstract class UIView : MonoBehaviour {
        public abstract void Show(params object[] input);
        public virtual void Hide() { }
        public virtual void OnLock() { }
        public virtual void OnUnLock() { }
    }
}
