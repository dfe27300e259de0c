/*
 * Keeps one instance of each UI prefab, created in Awake, and shows them as a stack. Each pushed
 * UI gets a panel depth equal to the stack size at push time. Lock keys are shared statically: any
 * held key locks every stacked UI, and releasing the last key unlocks them. The static methods do
 * nothing, or return the default, while no instance exists.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UIHandler : MonoBehaviour
{
    [SerializeField]
    private UIModel[]       uiModels = new UIModel[0];

    private Stack<GameObject> stack = new Stack<GameObject>();
    private Dictionary<eUI, GameObject> uiEnum2GameObjectDictionary = new Dictionary<eUI, GameObject>();

    /// <summary>
    /// This list is static, so held keys outlive a single instance until OnDestroy clears them.
    /// </summary>
    private static readonly List<object> objects4Lock = new List<object>();

    private static UIHandler instance;

    public static Camera nguiCamera { get; private set; }

    public static float uiWidth { get; private set; }

    public static float uiHeight { get; private set; }

    [System.Serializable]
    private class UIModel
    {
        public eUI       uiEnum;
        public GameObject       prefab;
    }

    #region Public method

    public static T Get<T>(eUI uiEnum) where T : MonoBehaviour
    {
        if (instance != null)
        {
            var ui = instance.internalGet(uiEnum);
            // Returns null when the id is unregistered or the object lacks the component.
            var uiComp = ui == null ? default(T) : ui.GetComponent<T>();
            return uiComp;
        }

        return default(T);
    }

    private GameObject internalGet(eUI uiEnum)
    {
        GameObject ui = null;
        if (uiEnum2GameObjectDictionary.TryGetValue(uiEnum, out ui) == false)
        {
            Debug.LogWarning(uiEnum + " is not registered!");
            return null;
        }
        return ui;
    }

    public static void Push(eUI uiEnum)
    {
        if (instance != null)
        {
            instance.internalPush(uiEnum);
        }
    }

    public static T Push<T>(eUI uiEnum) where T : MonoBehaviour
    {
        if (instance != null)
        {
            var ui = instance.internalPush(uiEnum);
            var uiComp = ui == null ? default(T) : ui.GetComponent<T>();
            return uiComp;
        }

        return default(T);
    }

    public static void Pop()
    {
        if (instance != null)
        {
            instance.internalPop();
        }
    }

    public static void PopAll()
    {
        if (instance != null)
        {
            instance.internalPopAll();
        }
    }

    public static void Lock(object key)
    {
        if (instance == null)
        {
            return;
        }

        // Only a new key triggers locking, so adding the same key twice still needs just one
        // UnLock.
        if (!objects4Lock.Contains(key))
        {
            objects4Lock.Add(key);
            instance.internalLockOrUnLockAll(true);
        }
    }

    public static void UnLock(object key)
    {
        if (instance == null)
        {
            return;
        }

        // Unknown keys are ignored by Remove. Even so, whenever the list is empty afterwards,
        // every stacked UI is unlocked again.
        objects4Lock.Remove(key);
        if (objects4Lock.Count == 0)
        {
            instance.internalLockOrUnLockAll(false);
        }
    }
    #endregion Public method

    #region Private method
    private GameObject internalPush(eUI uiEnum)
    {
        GameObject ui = null;
        if (uiEnum2GameObjectDictionary.TryGetValue(uiEnum, out ui) == false)
        {
            Debug.LogWarning(uiEnum + " is not registered!");
            return null;
        }
        // A UI already on the stack is not pushed twice; null is returned.
        if (stack.Contains(ui))
        {
            Debug.LogWarning(ui.name + " is already pushed!");
            return null;
        }

        var panel = ui.GetComponent<UIPanel>();
        // Depth equals the number of UIs below this one, so the first push gets 0, the next 1, and
        // so on.
        panel.depth = stack.Count;

        stack.Push(ui);
        ui.SetActive(true);
        // A UI pushed while locks are held starts locked.
        if (objects4Lock.Count > 0)
        {
            lockOrUnlock(ui, true);
        }

        return ui;
    }

    private void internalPop()
    {
        // Stack.Pop throws when the stack is empty, so calls must match pushes. Popping only
        // deactivates the UI and does not unlock it.
        var ui = stack.Pop();
        ui.SetActive(false);
    }

    private void internalPopAll()
    {
        while (stack.Count != 0)
        {
            internalPop();
        }
    }

    private void internalLockOrUnLockAll(bool isLock)
    {
        foreach (var ui in stack)
        {
            lockOrUnlock(ui, isLock);
        }
    }

    private void lockOrUnlock(GameObject ui, bool isLock)
    {
        // Objects without a UIView are left untouched.
        var uiView = ui.GetComponent<UI.UIView>();
        if (uiView == null)
        {
            return;
        }

        if (isLock)
        {
            uiView.OnLock();
        }
        else
        {
            uiView.OnUnLock();
        }
    }

    #endregion Private method

    #region Cache

    private void Awake()
    {
        // Entries with none are skipped. The prefab asset itself is deactivated first, so its
        // copies are created inactive. A duplicate id makes ToDictionary throw.
        uiEnum2GameObjectDictionary = uiModels
         .Where(uimodel => uimodel.uiEnum != eUI.none)
         .Do(uimodel => uimodel.prefab.SetActive(false))
         .ToDictionary(uimodel => uimodel.uiEnum,
            uimodel =>
            {
                var dup = Instantiate(uimodel.prefab);
                dup.transform.SetParent(transform, false);
                dup.SetActive(false);
                return dup;
            }
          );

        var uiRoot = GetComponent<UIRoot>();
        uiHeight = uiRoot.activeHeight;
        // Width is the active height times the camera aspect. For example, 720 × 16/9 gives 1280.
        uiWidth = uiRoot.activeHeight * uiRoot.transform.Find("Camera").GetComponent<Camera>().aspect;
        nguiCamera = transform.Find("Camera").GetComponent<Camera>();

        instance = this;
    }

    private void OnDestroy()
    {
        instance = null;
        stack.Clear();

        uiEnum2GameObjectDictionary.Clear();
        objects4Lock.Clear();
    }

    #endregion Cache
}
