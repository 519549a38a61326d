// Stand-in for the Unity engine: events, the event system and the UI elements.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> listeners = new List<Delegate>();

        public void RemoveAllListeners()
        {
            listeners.Clear();
        }

        // For Instantiate: listeners on objects inside the original go to the matching clones.
        internal UnityEventBase Clone(Func<object, object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var d in listeners)
            {
                var target = d.Target != null ? map(d.Target) : null;
                e.listeners.Add(target != d.Target ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d);
            }
            return e;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        // Listeners added or removed while it runs count from the next call on.
        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToList())
                call();
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in listeners.ToList())
                call(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        // The last one enabled.
        public static EventSystem current { get; set; }

        public GameObject currentSelectedGameObject { get; private set; }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Only stores the object, unlike Unity, whose EventSystem also sends deselect and
            // select events to the old and new selection.
            currentSelectedGameObject = selected;
        }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            // Disabling the current system leaves current null here even while another one is
            // still enabled, unlike Unity, which keeps a list of enabled systems and falls back to
            // the first one left.
            if (current == this)
                current = null;
        }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;
        public float colorMultiplier;
    }

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        private string _text = "";

        public FontStyle fontStyle;

        // Never null; its RectTransform's sizeDelta follows it.
        public string text
        {
            get { return _text; }
            set { _text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; }

        // Makes this the current event system's selected object.
        public void Select()
        {
            if (EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;

        // The active toggles of the group.
        private List<Toggle> Toggles()
        {
            return EngineHost.objects.SelectMany(o => o.components).OfType<Toggle>().Where(t => t.group == this && t.isActiveAndEnabled).ToList();
        }

        internal bool AnyTogglesOn() => Toggles().Any(t => t.isOn);

        internal void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in Toggles())
            {
                if (t != toggle)
                    t.isOn = false;
            }
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private bool _isOn;
        private ToggleGroup _group;

        public ToggleGroup group
        {
            get { return _group; }
            set
            {
                _group = value;
                if (_isOn && _group != null && isActiveAndEnabled)
                    _group.NotifyToggleOn(this);
            }
        }

        /// <summary>
        /// A change raises onValueChanged. In a group, turning one on turns the others off, and
        /// the last one on stays on unless the group allows switching off.
        /// </summary>
        public bool isOn
        {
            get { return _isOn; }
            set
            {
                if (_isOn == value)
                    return;
                _isOn = value;
                if (_group != null && isActiveAndEnabled && (_isOn || (!_group.AnyTogglesOn() && !_group.allowSwitchOff)))
                {
                    _isOn = true;
                    _group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(_isOn);
            }
        }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        public OnChangeEvent onValueChanged = new OnChangeEvent();
        private string _text = "";

        // A change raises onValueChanged.
        public string text
        {
            get { return _text; }
            set
            {
                // Keeps the value whole, unlike Unity's InputField, which cuts it to
                // characterLimit when a limit is set.
                value = value ?? "";
                if (_text == value)
                    return;
                _text = value;
                onValueChanged.Invoke(_text);
            }
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        public class DropdownEvent : UnityEvent<int>
        {
        }

        public DropdownEvent onValueChanged = new DropdownEvent();
        private List<OptionData> _options = new List<OptionData>();
        private int _value;

        public List<OptionData> options
        {
            get { return _options; }
            set { _options = value; }
        }

        // Kept within the options; a change raises onValueChanged.
        public int value
        {
            get { return _value; }
            set
            {
                value = Math.Clamp(value, 0, Math.Max(0, _options.Count - 1));
                if (value == _value)
                    return;
                _value = value;
                onValueChanged.Invoke(_value);
            }
        }

        public void ClearOptions()
        {
            _options.Clear();
            _value = 0;
        }

        public void AddOptions(List<string> options)
        {
            _options.AddRange(options.Select(o => new OptionData(o)));
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public Vector2 normalizedPosition { get; set; }
    }
}
