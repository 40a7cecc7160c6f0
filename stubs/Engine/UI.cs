// Stand-in for the engine's events and UI (Unity UI and TextMeshPro): buttons, texts, images,
// input fields and sliders as data the scripts read and write; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    /// <summary>Listeners set in a scene (a target, a method, optional fixed arguments) and ones added at run time.</summary>
    public abstract class UnityEventBase
    {
        sealed class Call
        {
            public Object target;
            public string method;
            public object[] args;
        }

        readonly List<Call> persistent = new List<Call>();
        readonly List<Delegate> runtime = new List<Delegate>();

        /// <summary>What a scene file holds: target.method(args), or the event's own arguments when it takes them.</summary>
        public void AddPersistentListener(Object target, string method, params object[] args) =>
            persistent.Add(new Call { target = target, method = method, args = args });

        internal UnityEventBase CopyWith(Func<Object, Object> mapTarget, Func<object, object> mapArg)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var c in persistent)
                copy.persistent.Add(new Call { target = mapTarget(c.target), method = c.method, args = c.args?.Select(mapArg).ToArray() });
            return copy;
        }

        protected void AddDelegate(Delegate d) => runtime.Add(d);

        protected void InvokeAll(params object[] eventArgs)
        {
            foreach (var c in persistent.ToList())
            {
                if (!c.target) continue;
                var methods = c.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(m => m.Name == c.method);
                // Unity stores which overload and argument mode a scene call uses; this stub picks
                // the first same-named method whose parameter count matches the fixed arguments,
                // else one matching the event's arguments.
                var method = methods.FirstOrDefault(m => m.GetParameters().Length == c.args.Length);
                var args = c.args;
                if (method == null) { method = methods.First(m => m.GetParameters().Length == eventArgs.Length); args = eventArgs; }
                try { method.Invoke(c.target, args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }
            foreach (var d in runtime.ToList()) d.DynamicInvoke(eventArgs);
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void Invoke() => InvokeAll();
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void Invoke(T0 arg0) => InvokeAll(arg0);
    }

    public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) => AddDelegate(call);
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) => InvokeAll(arg0, arg1, arg2);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public bool preserveAspect;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Slider : Selectable
    {
        /// <summary>
        /// A plain field here: Unity's Slider clamps a new value to its range and raises
        /// onValueChanged, which this stub neither has nor does.
        /// </summary>
        public float value;
    }

    /// <summary>What both input fields hold: a text whose change raises onValueChanged, as typing does.</summary>
    public class TextInput : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        [SerializeField] string m_Text = "";

        public string text
        {
            get => m_Text;
            // Unlike Unity's input fields, no character limit or content type filters the text.
            set { var v = value ?? ""; if (v == m_Text) return; m_Text = v; onValueChanged.Invoke(v); }
        }
    }

    public class InputField : TextInput { }
}

namespace TMPro
{

    public class TMP_Text : UnityEngine.UI.Graphic
    {
        public string text = "";
    }

    public class TMP_InputField : UnityEngine.UI.TextInput { }
}
