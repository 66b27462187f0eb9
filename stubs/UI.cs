// Stand-in for Unity's events (UnityEngine.Events), UI controls (UnityEngine.UI) and EventSystem
// (UnityEngine.EventSystems). Not Unity's code; written from the calls that the project makes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal abstract UnityEventBase Clone();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        /// <summary>
        /// Only runtime listeners exist here; Unity's UnityEvent also calls persistent listeners
        /// set in the Inspector, which RemoveAllListeners leaves in place.
        /// </summary>
        private List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke() { foreach (var l in listeners.ToList()) l(); }
        internal override UnityEventBase Clone()
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = new List<UnityAction>(listeners);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        public void Invoke(T0 arg0) { foreach (var l in listeners.ToList()) l(arg0); }
        internal override UnityEventBase Clone()
        {
            var copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = new List<UnityAction<T0>>(listeners);
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool _isOn;
        public bool isOn
        {
            get => _isOn;
            set { if (_isOn != value) { _isOn = value; onValueChanged.Invoke(value); } }
        }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        private float _value;
        public float value
        {
            get => _value;
            set {
                value = Mathf.Clamp(value, minValue, maxValue);
                if (_value != value) { _value = value; onValueChanged.Invoke(value); }
            }
        }
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The last one enabled is current; while enabled, Submit clicks the selected interactable Button.</summary>
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        /// <summary>
        /// This only stores the object; Unity's version also sends deselect and select events to
        /// the old and new selection.
        /// </summary>
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;

        private void OnEnable()
        {
            systems.Remove(this);
            systems.Add(this);
            current = this;
        }

        private void OnDestroy()
        {
            systems.Remove(this);
            systems.RemoveAll(s => s == null);
            if (current == this) current = systems.LastOrDefault();
        }

        private void Update()
        {
            // Here the EventSystem reads the Submit button itself and clicks the selected Button;
            // in Unity an input module component such as StandaloneInputModule does that.
            if (!hInput.GetButtonDown("Submit") || currentSelectedGameObject == null || !currentSelectedGameObject.activeInHierarchy) return;
            var button = currentSelectedGameObject.GetComponent<UI.Button>();
            if (button != null && button.interactable && button.enabled) button.onClick.Invoke();
        }
    }
}

namespace UnityEngine.Assertions
{
    /// <summary>Unity's assertions; the scripts import the namespace but call none.</summary>
    public static class Assert { }
}
