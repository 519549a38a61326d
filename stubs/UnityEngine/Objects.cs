// Stand-in for the Unity engine: objects, components, the hierarchy and the script life cycle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Marks a non-public field that Instantiate copies like a public one.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;

        public string name { get; set; }

        // A destroyed object counts as null, as in Unity.
        public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
                return !a && !b;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        /// <summary>
        /// Clones the whole hierarchy with all components; references into the original point at
        /// the matching clones, all others stay.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var go = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var clone = CloneObjects(go, null, map);
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            }
            EngineHost.Refresh(clone);
            return (T)map[original];
        }

        private static GameObject CloneObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            // The clone keeps the original's name, whereas Unity appends "(Clone)" to the root's
            // name.
            var go = new GameObject(original.name);
            go.tag = original.tag;
            go.active = original.activeSelf;
            map[original] = go;
            map[original.transform] = go.transform;
            if (parent != null)
            {
                go.transform.parentTransform = parent;
                parent.children.Add(go.transform);
            }
            foreach (var c in original.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (var child in original.transform.children)
                CloneObjects(child.gameObject, go.transform, map);
            return go;
        }

        // Like Unity's serializer: public and [SerializeField] fields, and the engine's own state.
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField)) || t.Assembly == typeof(Object).Assembly))
                        yield return f;
                }
            }
        }

        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType()))
                f.SetValue(to, CloneValue(f.GetValue(from), map));
        }

        private static object CloneValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out var m) ? m : o;
                case Events.UnityEventBase e:
                    return e.Clone(x => x is Object xo && map.TryGetValue(xo, out var xm) ? xm : x);
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++)
                        array.SetValue(CloneValue(a.GetValue(i), map), i);
                    return array;
                case IList l when value.GetType().IsGenericType:
                    var list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var x in l)
                        list.Add(CloneValue(x, map));
                    return list;
                default:
                    // Any other reference, such as an instance of a plain [Serializable] class, is
                    // shared with the original, whereas Unity's serializer gives the clone its own
                    // copy.
                    return value;
            }
        }

        /// <summary>
        /// Destroys the object at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
                EngineHost.toDestroy.Add(obj);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineHost.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal bool active = true;
        [NonSerialized] internal readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            // UI objects all have a RectTransform, so every object gets one.
            components.Add(new RectTransform { gameObject = this });
            EngineHost.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            EngineHost.Refresh(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T));
            c.gameObject = this;
            // Unity's serializer leaves no public string or event null.
            foreach (var f in SerializedFields(typeof(T)))
            {
                if (f.GetValue(c) == null && (f.FieldType == typeof(string) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)))
                    f.SetValue(c, f.FieldType == typeof(string) ? "" : Activator.CreateInstance(f.FieldType));
            }
            components.Add(c);
            if (c is Behaviour b)
                EngineHost.UpdateLive(b);
            return c;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // An undefined tag just gives an empty array, whereas Unity throws.
            return EngineHost.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
        }
    }

    public class Component : Object
    {
        [field: NonSerialized]
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>
        /// This object's components and its descendants', parents first.
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(transform, includeInactive, result);
            return result.ToArray();
        }

        private static void Collect<T>(Transform t, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !t.gameObject.activeInHierarchy)
                return;
            result.AddRange(t.gameObject.components.OfType<T>());
            foreach (var child in t.children)
                Collect(child, includeInactive, result);
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Transform parent => parentTransform;

        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public int childCount => children.Count;

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            EngineHost.Refresh(gameObject);
        }
    }

    public class RectTransform : Transform
    {
        private Vector2 _sizeDelta;
        // The text at the last layout pass; null until one has run.
        private string _laidOutText;

        /// <summary>
        /// A Text's size follows its text as of the last layout pass, which runs at the end of each
        /// frame: 10 units wide per character, one line of 20 high.
        /// </summary>
        public Vector2 sizeDelta
        {
            get
            {
                var text = GetComponent<UI.Text>();
                return text != null && _laidOutText != null ? new Vector2(10 * _laidOutText.Length, 20) : _sizeDelta;
            }
            set { _sizeDelta = value; }
        }

        internal void Layout()
        {
            var text = GetComponent<UI.Text>();
            if (text != null)
                _laidOutText = text.text;
        }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        // Whether OnEnable was called last, not OnDisable.
        [NonSerialized] internal bool live;
        [NonSerialized] internal bool started;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                _enabled = value;
                EngineHost.UpdateLive(this);
            }
        }

        public bool isActiveAndEnabled => live;
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitFor;
        internal int frame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Runs the routine up to its first yield now; yield null waits a frame, a WWW until
        /// it is done. It stops when the object is deactivated or destroyed.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine };
            EngineHost.coroutines.Add(c);
            EngineHost.Step(c);
            return c;
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.invokes.Add(new EngineHost.PendingInvoke { owner = this, method = methodName, due = EngineHost.time + time });
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.invokes.Add(new EngineHost.PendingInvoke { owner = this, method = methodName, due = EngineHost.time + time, rate = repeatRate });
        }
    }
}
