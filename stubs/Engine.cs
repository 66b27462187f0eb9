// Stand-in for the Unity engine's player loop: the host (the example or a test) calls
// Engine.Frame() to run one frame. Not Unity's code; written from the calls that the project makes.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static bool deferring;

        /// <summary>The time one frame advances, in unscaled seconds.</summary>
        public static float frameStep = 1f / 60f;

        internal static IEnumerable<Component> LiveComponents()
            => objects.ToList().Where(g => !g.destroyed).SelectMany(g => g.AllComponents());

        internal static IEnumerable<GameObject> Hierarchy(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
                foreach (var g in Hierarchy(child.gameObject)) yield return g;
        }

        internal static void Awaken(Behaviour b)
        {
            b.awoken = true;
            Messages.Send(b, "Awake");
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) Messages.Send(b, "OnEnable");
        }

        /// <summary>Sends Awake to new behaviours of the given active objects, and OnEnable to reactivated ones.</summary>
        internal static void Wake(IEnumerable<GameObject> gameObjects, bool reenable)
        {
            foreach (var g in gameObjects.ToList())
                foreach (var b in g.components.OfType<Behaviour>().ToList()) {
                    if (b.destroyed || !g.activeInHierarchy) continue;
                    if (!b.awoken) Awaken(b);
                    else if (reenable && b.enabled) Messages.Send(b, "OnEnable");
                }
        }

        /// <summary>Builds objects without waking them, then sends Awake and OnEnable, as a scene load does.</summary>
        public static void Build(Action build)
        {
            bool outer = !deferring;
            int first = objects.Count;
            deferring = true;
            try { build(); } finally { if (outer) deferring = false; }
            if (outer) Wake(objects.Skip(first).Where(g => g.activeInHierarchy), false);
        }

        /// <summary>Runs one frame: Start, Update, coroutines, trigger messages, LateUpdate, destroys, scene load.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // Every frame advances by the fixed frameStep, unlike Unity, where deltaTime follows
            // the real time the last frame took.
            Time.unscaledDeltaTime = frameStep;
            Time.deltaTime = frameStep * Time.timeScale;
            Time.time += Time.deltaTime;
            Input.BeginFrame();

            foreach (var b in Behaviours()) {
                if (!b.started && b.isActiveAndEnabled) {
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Messages.Send(b, "Update");
            foreach (var c in coroutines.ToList()) {
                if (c.done || c.owner == null || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (c.lastFrame == Time.frameCount || Time.time < c.waitUntil) continue;
                c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            // Trigger messages go out after Update and coroutines here; Unity sends them from its
            // physics step, which runs before Update.
            Physics2D.SendTriggerMessages();
            foreach (var b in Behaviours()) if (b.started && b.isActiveAndEnabled) Messages.Send(b, "LateUpdate");

            ProcessDestroys();
            if (SceneManager.LoadPending()) ProcessDestroys();
        }

        private static List<Behaviour> Behaviours() => LiveComponents().OfType<Behaviour>().ToList();

        internal static void ProcessDestroys()
        {
            while (destroyQueue.Count > 0) {
                var batch = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (var o in batch) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is Component c && !(o is Transform)) {
                if (c is Behaviour b) SendDestroyMessages(b);
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            var go = o as GameObject ?? (o as Transform)?.gameObject;
            if (go == null) { o.destroyed = true; return; }
            var all = Hierarchy(go).ToList();
            foreach (var g in all)
                foreach (var b in g.components.OfType<Behaviour>().ToList()) SendDestroyMessages(b);
            go.transform.SetParent(null);
            foreach (var g in all) {
                g.destroyed = true;
                g.transform.destroyed = true;
                foreach (var c2 in g.components) c2.destroyed = true;
                objects.Remove(g);
            }
        }

        private static void SendDestroyMessages(Behaviour b)
        {
            if (!b.awoken) return;
            if (b.isActiveAndEnabled) Messages.Send(b, "OnDisable");
            Messages.Send(b, "OnDestroy");
        }

        /// <summary>Forgets every object, scene and input state, for a fresh start in the same process.</summary>
        public static void Reset()
        {
            foreach (var g in objects) {
                g.destroyed = true;
                foreach (var c in g.AllComponents().ToList()) c.destroyed = true;
            }
            objects.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            touching.Clear();
            Resources.Unload();
            SceneManager.Reset();
            Input.Reset();
            Time.Reset();
            UnityEngine.EventSystems.EventSystem.current = null;
        }
    }
}
