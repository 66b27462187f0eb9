// Stand-in for the Unity engine (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, ScriptableObject): object lifecycle, messages found by name, prefabs through
// Instantiate. Not Unity's code; written from the calls that the project makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name;

        public virtual string name { get => _name ?? string.Empty; set => _name = value; }

        public override string ToString() => name;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => o != null;

        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Prefabs.Copy(original, null, null, null);

        /// <summary>
        /// worldPositionStays is ignored; Unity uses it to keep the copy's world position instead
        /// of placing it relative to the parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays = false) where T : Object
            => (T)Prefabs.Copy(original, parent, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
            => (T)Prefabs.Copy(original, null, position, rotation);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
            => (T)Prefabs.Copy(original, parent, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.LiveComponents().Where(c => c.gameObject.activeInHierarchy).OfType<T>().ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serialization.FillDefaults(so, 0);
            return so;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        internal int sceneIndex;
        private bool _active = true;

        public string tag = "Untagged";
        public Transform transform { get; internal set; }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            sceneIndex = SceneManager.GetActiveScene().buildIndex;
            transform = new Transform();
            transform.gameObject = this;
            Engine.objects.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        public GameObject gameObject => this;

        public bool activeSelf => _active;

        public bool activeInHierarchy => !destroyed && _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value == _active) return;
            var before = Engine.Hierarchy(this).Where(g => g.activeInHierarchy).ToList();
            _active = value;
            if (Engine.deferring) return;
            if (value) Engine.Wake(Engine.Hierarchy(this).Where(g => g.activeInHierarchy && !before.Contains(g)), true);
            else foreach (var g in before) foreach (var b in g.components.OfType<Behaviour>().ToList())
                        if (b.awoken && b.enabled) Messages.Send(b, "OnDisable");
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (typeof(Transform).IsAssignableFrom(type)) {
                var old = transform;
                var replacement = (Transform)Activator.CreateInstance(type, true);
                replacement.gameObject = this;
                replacement.CopyFrom(old);
                transform = replacement;
                return replacement;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Serialization.FillDefaults(component, 0);
            components.Add(component);
            if (!Engine.deferring && activeInHierarchy && component is Behaviour b) Engine.Awaken(b);
            return component;
        }

        internal IEnumerable<Component> AllComponents() => new Component[] { transform }.Concat(components.Where(c => !c.destroyed));

        public Component GetComponent(Type type) => AllComponents().FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() => AllComponents().OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => AllComponents().OfType<T>().ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
            => Engine.Hierarchy(this).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.GetComponents<T>()).ToArray();

        /// <summary>
        /// Inactive parents are searched too, unlike Unity, whose GetComponentInParent skips
        /// inactive objects by default.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent) {
                var found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool awoken, started;
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set {
                if (value == _enabled) return;
                _enabled = value;
                if (awoken && gameObject.activeInHierarchy) Messages.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => !destroyed && _enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Engine.coroutines.Where(c => c.owner == this)) c.done = true;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int lastFrame = -1;
        internal float waitUntil;

        internal void Step()
        {
            lastFrame = Time.frameCount;
            try {
                if (!routine.MoveNext()) { done = true; return; }
            } catch (Exception e) {
                done = true;
                Debug.LogException(e);
                return;
            }
            // Only WaitForSeconds delays a step; any other yielded value, including a nested
            // IEnumerator or Coroutine, resumes next frame, whereas Unity waits for a nested one
            // to finish.
            waitUntil = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0f;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>Calls a script's message methods (Awake, Start, Update...) by name, public or private.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(object); t = t.BaseType) {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            return cache[(type, name)] = found;
        }

        internal static void Send(Component target, string name, object argument = null)
        {
            var method = Find(target.GetType(), name);
            if (method == null) return;
            try {
                var result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
                if (result is IEnumerator routine && target is MonoBehaviour mono) mono.StartCoroutine(routine);
            } catch (TargetInvocationException e) {
                Debug.LogException(e.InnerException);
            }
        }
    }
}
