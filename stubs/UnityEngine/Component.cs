// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (Unity engine core): what is attached to a
// GameObject, and the kind that can be enabled. The lifecycle state the frame loop keeps is here too.
namespace UnityEngine
{
	public partial class Component : Object
	{
		internal GameObject m_GameObject;

		// Lifecycle state (see Lifecycle): Awake has run; OnEnable has run without a later OnDisable; Start has
		// run (or there is none); waiting for Start.
		internal bool m_Awoken;
		internal bool m_EnableCalled;
		internal bool m_Started;
		internal bool m_StartQueued;
		internal Lifecycle.Messages m_Messages;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.transform; } }

		public string tag
		{
			get { return m_GameObject.tag; }
			set { m_GameObject.tag = value; }
		}

		internal override string GetName() { return ReferenceEquals(m_GameObject, null) ? base.GetName() : m_GameObject.name; }

		internal override void SetName(string value)
		{
			if (ReferenceEquals(m_GameObject, null))
				base.SetName(value);
			else
				m_GameObject.name = value;
		}

		internal virtual bool IsEnabled { get { return true; } }

		public Component GetComponent(System.Type type) { return m_GameObject.GetComponent(type); }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>(bool includeInactive = false) { return m_GameObject.GetComponentInParent<T>(includeInactive); }
		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { m_GameObject.SendMessage(methodName, value); }
	}

	public partial class Behaviour : Component
	{
		// Inverted so that a component created without its constructor starts enabled.
		internal bool m_Disabled;

		// Toggling it calls OnEnable/OnDisable when the object is active; coroutines go on.
		public bool enabled
		{
			get { return !m_Disabled; }
			set
			{
				if (m_Disabled == !value)
					return;
				m_Disabled = !value;
				Lifecycle.EnabledChanged(this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return !m_Disabled && m_GameObject != null && Lifecycle.IsLive(m_GameObject); }
		}

		internal override bool IsEnabled { get { return !m_Disabled; } }
	}
}
