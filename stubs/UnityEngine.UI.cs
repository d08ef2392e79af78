// Stand-in for Unity's UI (UnityEngine.UI), its events (UnityEngine.Events) and event system
// (UnityEngine.EventSystems): texts, images, buttons and toggles with the members the scripts call. A tap
// comes from the host through OnPointerClick; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
    }

    /// <summary>
    /// Holds only listeners added in code; Unity's UnityEvent also calls persistent listeners set
    /// in the editor.
    /// </summary>
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveAllListeners() { listeners.Clear(); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public enum EventTriggerType { PointerDown, PointerUp }

    /// <summary>Calls its entries' callbacks when the pointer goes down or up on its object.</summary>
    public class EventTrigger : MonoBehaviour
    {
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        public void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }

        public void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers)
                if (entry.eventID == id)
                    entry.callback.Invoke(eventData);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    /// <summary>HelpPanel only imports this namespace; nothing in it is called.</summary>
    public enum UserState { Online, Offline }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;

        /// <summary>
        /// The first Image on the same object in this stub; in Unity it is the target graphic as an
        /// Image, which may sit on another object or be unset.
        /// </summary>
        public Image image { get { return GetComponent<Image>(); } }

        /// <summary>Whether a tap reaches it: active, enabled and interactable.</summary>
        public bool IsInteractable() { return interactable && isActiveAndEnabled; }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
                onClick.Invoke();
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on = true;

        /// <summary>Raises onValueChanged only when the value changes.</summary>
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable())
                isOn = !isOn;
        }
    }
}
