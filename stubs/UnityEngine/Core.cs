// Stand-in for the Unity engine: Object, GameObject, components, MonoBehaviour, coroutine yield types and attributes.
#pragma warning disable CS0660, CS0661
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int ids;
        internal int id = ++ids;
        internal bool dead;
        public virtual string name { get; set; }

        // A destroyed object compares equal to null and is false, as in the engine.
        public static implicit operator bool(Object o) => o is not null && !o.dead;
        public static bool operator ==(Object a, Object b) { bool x = !a, y = !b; return x || y ? x && y : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => EngineHost.Destroy(obj);
        /// <summary>
        /// Marks any object, child or root, to survive LoadScene, and gives no warning; Unity only
        /// honours this for root objects and warns otherwise. Here a kept child is still destroyed
        /// along with its unkept root.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { var g = target as GameObject ?? (target as Component)?.gameObject; if (g) g.keep = true; }
        /// <summary>
        /// Only GameObjects and components can be cloned here, because Clone casts any other Object
        /// to Component and throws; Unity also instantiates other objects such as
        /// ScriptableObjects.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => EngineHost.Clone(original, null, false, default, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => EngineHost.Clone(original, parent, false, default, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => EngineHost.Clone(original, null, true, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => EngineHost.Clone(original, parent, true, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new();
        internal bool act = true, keep;
        /// <summary>
        /// Any string can be assigned as a tag in this stub, and CompareTag just compares strings;
        /// Unity throws when a tag not defined in the project is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            EngineHost.objs.Add(this);
            Attach(new Transform());
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject => this;
        public bool activeSelf => act;
        public bool activeInHierarchy => act && !dead && (transform.p is null || transform.p.gameObject.activeInHierarchy);
        public void SetActive(bool value) { if (act != value) { act = value; EngineHost.Changed(this); } }
        public bool CompareTag(string tag) => this.tag == tag;
        public static GameObject Find(string name) => EngineHost.objs.Find(g => g.name == name && g.activeInHierarchy);

        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t is not null; t = t.p) if (t.gameObject.GetComponent<T>() is T c) return c;
            return default;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && transform is not RectTransform) Attach(new RectTransform());
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            EngineHost.Refresh(c);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            EngineHost.comps.Add(c);
            if (c is not Transform t) comps.Add(c);
            else if (transform is null) comps.Add(transform = t);
            else { t.Take(transform); comps[0] = transform = t; }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string tag) => gameObject.tag == tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] internal bool en = true;
        public bool enabled { get => en; set { if (en != value) { en = value; EngineHost.Refresh(this); } } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, on, started, queued;
        public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCo(this, routine);
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineHost.cos) if (c.mb == this && c.root == routine) c.done = true; }
        public void Invoke(string methodName, float time) => EngineHost.invokes.Add((this, methodName, EngineHost.now + time));
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.mb == this);
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.mb == this && i.name == methodName);
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Creates the object without sending Awake or OnEnable; Unity sends both to a new
        /// ScriptableObject.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) => s = seconds; }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mb;
        internal IEnumerator root;
        internal Stack<IEnumerator> st = new();
        internal bool done;
        internal int wait, frame; // wait: 0 next frame, 1 seconds, 2 end of frame, 3 nested coroutine
        internal double until;
        internal Coroutine waiter;
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class SerializeField : Attribute { }
    public sealed class HideInInspector : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class SpaceAttribute : Attribute { }
}
