// Stand-in for the Unity engine, not the engine: GameObject, Component and MonoBehaviour with only
// the members the game calls, and Host, which does the engine's part for the example and the tests
// (lifecycle calls, one frame step, Invoke timers, coroutines, trigger contacts, held keys).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject
    {
        public string name;
        public string tag = "Untagged";
        public int layer;
        public Transform transform;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        /// <summary>Activating runs Awake (the first time) and OnEnable of each behaviour.</summary>
        public void SetActive(bool value)
        {
            if (value == activeSelf) return;
            activeSelf = value;
            if (value) foreach (var component in components.ToArray()) Host.Enable(component);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>A Transform added later (a RectTransform) takes the place of the first one.</summary>
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            if (component is Transform replacement)
            {
                components.Remove(transform);
                transform = replacement;
            }
            components.Add(component);
            if (activeSelf) Host.Enable(component);
            return component;
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var component in components) if (component is T found) return found;
            return null;
        }

        /// <summary>Calls the named method on each behaviour that has it, with value where it takes one.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            foreach (var component in components.ToArray())
                if (component is MonoBehaviour behaviour) Host.Call(behaviour, methodName, value);
        }
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() where T : class => gameObject.GetComponent<T>();
        public bool CompareTag(string tag) => gameObject.tag == tag;
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void Invoke(string methodName, float time) => Host.invokes.Add((this, methodName, Time.time + time));

        /// <summary>Runs to the first yield now, then one step each frame.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Host.routines.Add(routine);
        }
    }

    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, float due)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static readonly List<IEnumerator> routines = new List<IEnumerator>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly HashSet<(BoxCollider, BoxCollider)> contacts = new HashSet<(BoxCollider, BoxCollider)>();

        /// <summary>Starts an empty scene at time 0 with empty PlayerPrefs.</summary>
        public static void Reset()
        {
            objects.Clear();
            invokes.Clear();
            routines.Clear();
            keys.Clear();
            contacts.Clear();
            PlayerPrefs.values.Clear();
            Time.time = 0;
        }

        public static void HoldKey(KeyCode key, bool down)
        {
            if (down) keys.Add(key); else keys.Remove(key);
        }

        /// <summary>
        /// One frame: Start on new behaviours, FixedUpdate, Update, due Invoke calls, coroutines,
        /// then trigger enter and exit for boxes that began or stopped overlapping.
        /// </summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            var behaviours = new List<MonoBehaviour>();
            foreach (var o in objects.ToArray())
                if (o.activeSelf) foreach (var component in o.components) if (component is MonoBehaviour b) behaviours.Add(b);
            foreach (var b in behaviours) if (!b.started) { b.started = true; Call(b, "Start"); }
            foreach (var b in behaviours) Call(b, "FixedUpdate");
            foreach (var b in behaviours) Call(b, "Update");
            foreach (var due in invokes.FindAll(i => i.due <= Time.time))
            {
                invokes.Remove(due);
                Call(due.target, due.method);
            }
            foreach (var routine in routines.ToArray()) if (!routine.MoveNext()) routines.Remove(routine);
            Contacts();
        }

        internal static List<BoxCollider> Boxes()
        {
            var boxes = new List<BoxCollider>();
            foreach (var o in objects)
                if (o.activeSelf) foreach (var component in o.components) if (component is BoxCollider box) boxes.Add(box);
            return boxes;
        }

        /// <summary>As in the engine, only pairs with a trigger and a Rigidbody on either side.</summary>
        static void Contacts()
        {
            var boxes = Boxes();
            for (int i = 0; i < boxes.Count; i++)
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject) continue;
                    if (a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
                    bool touching = a.Overlaps(b);
                    if (touching == contacts.Contains((a, b))) continue;
                    if (touching) contacts.Add((a, b)); else contacts.Remove((a, b));
                    var message = touching ? "OnTriggerEnter" : "OnTriggerExit";
                    a.gameObject.SendMessage(message, b);
                    b.gameObject.SendMessage(message, a);
                }
        }

        internal static void Enable(Component component)
        {
            if (!(component is MonoBehaviour b)) return;
            if (!b.awake)
            {
                b.awake = true;
                Call(b, "Awake");
            }
            Call(b, "OnEnable");
        }

        /// <summary>Finds the method, private or on a base class, as the engine does.</summary>
        internal static void Call(MonoBehaviour b, string name, object value = null)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var type = b.GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(name, flags);
                if (method == null) continue;
                var args = method.GetParameters().Length == 0 ? null : new[] { value };
                method.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
                return;
            }
        }
    }
}
