// Stand-in for UnityEngine.EventSystems (Unity module): EventTrigger with its entries, the event types and
// the event data. No input module sends pointer events; code (or a test) that calls OnPointerClick runs the
// trigger's PointerClick entries in order.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
	public enum EventTriggerType
	{
		PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4,
	}

	public partial class EventSystem : Behaviour
	{
	}

	public partial class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public partial class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public partial class EventTrigger : MonoBehaviour
	{
		[Serializable]
		public partial class TriggerEvent : UnityEvent<BaseEventData>
		{
		}

		[Serializable]
		public partial class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField]
		List<Entry> m_Delegates;

		public List<Entry> triggers
		{
			get
			{
				if (m_Delegates == null)
					m_Delegates = new List<Entry>();
				return m_Delegates;
			}
			set { m_Delegates = value; }
		}

		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry entry in triggers.ToArray())
			{
				if (entry.eventID == id && entry.callback != null)
					entry.callback.Invoke(eventData);
			}
		}
	}
}
