// Stand-in for Unity's EventSystem, BaseEventData, ISelectHandler, IDeselectHandler and EventTrigger (UnityEngine.EventSystems), written for this project's scripts.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface ISelectHandler : IEventSystemHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public interface IDeselectHandler : IEventSystemHandler
    {
        void OnDeselect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        /// <summary>
        /// The event system is not kept; Unity's BaseEventData keeps it and exposes its selected
        /// object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> enabledSystems = new List<EventSystem>();

        [SerializeField] private GameObject m_CurrentSelected;

        // The first enabled EventSystem.
        public static EventSystem current
        {
            get
            {
                enabledSystems.RemoveAll(s => s == null);
                return enabledSystems.Count > 0 ? enabledSystems[0] : null;
            }
        }

        // Sends OnDeselect to the old selection's handlers, then OnSelect to the new one's.
        public void SetSelectedGameObject(GameObject selected)
        {
            // A call from inside an OnSelect or OnDeselect handler runs through here; Unity
            // refuses it with an error while a selection is under way.
            if (selected == m_CurrentSelected)
            {
                return;
            }
            BaseEventData data = new BaseEventData(this);
            GameObject previous = m_CurrentSelected;
            Send<IDeselectHandler>(previous, h => h.OnDeselect(data));
            m_CurrentSelected = selected;
            Send<ISelectHandler>(selected, h => h.OnSelect(data));
        }

        private static void Send<T>(GameObject target, Action<T> call) where T : class
        {
            if (target == null || !target.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in target.components.ToArray())
            {
                if (c is T handler && (!(c is Behaviour b) || b.enabled))
                {
                    call(handler);
                }
            }
        }

        private void OnEnable()
        {
            enabledSystems.Add(this);
        }

        private void OnDisable()
        {
            enabledSystems.Remove(this);
        }
    }

    public enum EventTriggerType
    {
        Select = 9,
        Deselect = 10
    }

    // Raises its entries' callbacks on select and deselect (Unity wires such triggers to methods in the inspector).
    public class EventTrigger : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.Select;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] private List<Entry> m_Delegates = new List<Entry>();

        public List<Entry> triggers
        {
            get => m_Delegates;
        }

        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in m_Delegates.ToArray())
            {
                if (entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }
    }
}
