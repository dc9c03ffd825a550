// Stand-in for Unity's UI: UnityEngine.Events (events with persistent calls),
// UnityEngine.UI controls, UnityEngine.EventSystems (triggers, drag and click handlers) and TMPro
// text. Not Unity: plain working replacements holding what the plugin and the other stand-ins call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    /// <summary>
    /// A GameObject target is searched through its components and then the object itself, and the
    /// first method of that name whose parameters fit is called. Unity instead resolves a
    /// persistent call on the one object it names, so a component's method needs that component as
    /// the target.
    /// </summary>
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>
    /// A call saved with the event: a target object, a method of it, and a fixed argument, or
    /// none, when Dynamic, in which case the event's own value is passed to a method that takes one.
    /// </summary>
    [Serializable]
    public class PersistentCall
    {
        public Object Target;
        public string Method;
        public object Argument;
        public bool Dynamic;

        internal void Run(object[] eventArgs)
        {
            var targets = Target is GameObject g ? g.components.Cast<object>().Append(g) : new object[] { Target };
            foreach (object target in targets)
            {
                foreach (MethodInfo mi in target.GetType().GetMethods().Where(m => m.Name == Method))
                {
                    ParameterInfo[] ps = mi.GetParameters();
                    object[] args = Dynamic && ps.Length > 0 ? eventArgs : Argument == null ? new object[0] : new[] { Argument };
                    if (ps.Length != args.Length) continue;
                    if (args.Length == 1 && args[0] is GameObject go && typeof(Component).IsAssignableFrom(ps[0].ParameterType))
                    {
                        args[0] = go.GetComponent(ps[0].ParameterType);
                    }
                    if (args.Length == 1 && args[0] != null && !ps[0].ParameterType.IsInstanceOfType(args[0])) continue;
                    Engine.Run(() => mi.Invoke(target, args));
                    return;
                }
            }
            Debug.LogError("Missing method " + Method + " on " + Target);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> calls = new List<PersistentCall>();

        public void AddPersistentCall(Object target, string method, object argument, bool dynamic)
        {
            calls.Add(new PersistentCall { Target = target, Method = method, Argument = argument, Dynamic = dynamic });
        }

        protected void Fire(params object[] args)
        {
            foreach (PersistentCall call in calls.ToList()) call.Run(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke() { Fire(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { Fire(arg0); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic { }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : MonoBehaviour
    {
        public bool m_IsOn;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        /// <summary>Setting a new value fires onValueChanged, as a click does.</summary>
        public bool isOn
        {
            get { return m_IsOn; }
            set { if (m_IsOn != value) { m_IsOn = value; onValueChanged.Invoke(value); } }
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = "";
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
    }

    public class Slider : MonoBehaviour
    {
        public float m_MinValue, m_MaxValue = 1, m_Value;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; m_MaxValue = Math.Max(m_MaxValue, value); this.value = m_Value; } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; m_MinValue = Math.Min(m_MinValue, value); this.value = m_Value; } }
        /// <summary>Clamped to min..max; a changed value fires onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                float v = Math.Min(Math.Max(value, m_MinValue), m_MaxValue);
                if (v != m_Value) { m_Value = v; onValueChanged.Invoke(v); }
            }
        }
    }

    public class Dropdown : MonoBehaviour
    {
        [Serializable]
        public class OptionData
        {
            public string text;
            public OptionData(string text) { this.text = text; }
            public override string ToString() { return text; }
        }

        public List<OptionData> options = new List<OptionData>();
        public int m_Value;
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();
        /// <summary>A changed value fires onValueChanged.</summary>
        public int value
        {
            get { return m_Value; }
            // Stores any integer as given. Unity's Dropdown clamps the value to the range of its
            // options.
            set { if (m_Value != value) { m_Value = value; onValueChanged.Invoke(value); } }
        }
        public void ClearOptions() { options.Clear(); m_Value = 0; }
        public void AddOptions(List<string> texts) { options.AddRange(texts.Select(t => new OptionData(t))); }
    }

    public static class LayoutRebuilder
    {
        /// <summary>The stand-in lays nothing out, so there is nothing to rebuild.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.Events;

    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 delta;
    }

    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }

    public enum EventTriggerType { PointerEnter, PointerExit, PointerClick }

    public class EventTrigger : MonoBehaviour
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
            public override string ToString() { return eventID.ToString(); }
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>Runs the entries of that kind, as the event system does on a pointer event.</summary>
        public bool Raise(EventTriggerType type, BaseEventData data)
        {
            var entries = triggers.Where(e => e.eventID == type).ToList();
            foreach (Entry e in entries) e.callback.Invoke(data);
            return entries.Count > 0;
        }
    }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}
