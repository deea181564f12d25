// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): the host API that does Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// The host: owns the scene, loads it, steps frames and feeds the touch screen.
    /// Frame order (Step): Time advances; pending Starts; Update; LateUpdate; due Invokes; coroutines;
    /// physics (bodies, then trigger enter/exit); destroyed objects leave their parents; frameEnded.
    /// Destroy acts at once (OnDisable, OnDestroy, == null); Reset ends the scene silently (no callbacks).
    /// </summary>
    public static partial class Host
    {
        internal struct PendingInvoke
        {
            public MonoBehaviour target;
            public MethodInfo method;
            public float due;
        }

        static readonly List<GameObject> all = new List<GameObject>();
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Camera> cameras = new List<Camera>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<GameObject> detach = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static bool loaded;
        static double clock;

        /// <summary>Raised by Reset, so the other stand-ins clear their statics.</summary>
        public static event Action reset;

        /// <summary>Raised by each ParticleSystem.Play that starts the system.</summary>
        public static Action<ParticleSystem> particlesPlayed;

        /// <summary>Called at the end of each frame that Step runs.</summary>
        public static Action frameEnded;

        /// <summary>Length of one frame in seconds.</summary>
        public static float frameTime = 1f / 30f;

        /// <summary>Every live object in the scene, in creation order.</summary>
        public static IReadOnlyList<GameObject> objects { get { return all; } }

        internal static void Register(GameObject go)
        {
            all.Add(go);
            roots.Add(go.transform);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour m)
                scripts.Add(m);
            else if (c is Camera camera)
                cameras.Add(camera);
            SyncComponent(c);
        }

        // ---- Lifecycle ----

        /// <summary>Ends the scene: every object destroyed without callbacks, time 0, input cleared, Random reseeded.</summary>
        public static void Reset()
        {
            foreach (GameObject go in all)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            all.Clear();
            roots.Clear();
            cameras.Clear();
            scripts.Clear();
            coroutines.Clear();
            invokes.Clear();
            detach.Clear();
            Physics.Clear();
            loaded = false;
            clock = 0;
            Time.time = 0f;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            pointer = null;
            over = null;
            Random.InitState(0);
            reset?.Invoke();
        }

        /// <summary>
        /// The scene load: wakes the given roots, then every other waiting object (Awake then OnEnable
        /// per component, parents before children). From now on new objects join at once.
        /// </summary>
        public static void Load(params GameObject[] roots)
        {
            loaded = true;
            foreach (GameObject go in roots)
            {
                if (go != null)
                    Sync(go);
            }
            foreach (Transform t in Host.roots.ToArray())
                Sync(t.owner);
        }

        /// <summary>Brings the subtree's behaviours in line with its active state.</summary>
        internal static void Sync(GameObject go)
        {
            if (!loaded || go.destroyed)
                return;
            foreach (Component c in go.components.ToArray())
                SyncComponent(c);
            foreach (Transform child in go.transform.children.ToArray())
                Sync(child.owner);
        }

        internal static void SyncComponent(Component c)
        {
            if (!loaded || c.destroyed)
                return;
            bool active = c.owner.activeInHierarchy;
            if (c is MonoBehaviour m)
            {
                if (active && !m.awoken)
                {
                    m.awoken = true;
                    Send(m, "Awake");
                }
                bool on = m.enabled && !m.destroyed && m.awoken && m.owner.activeInHierarchy;
                if (on && !m.enableSent)
                {
                    m.enableSent = true;
                    Send(m, "OnEnable");
                }
                else if (!on && m.enableSent)
                {
                    m.enableSent = false;
                    Send(m, "OnDisable");
                }
                if (!m.owner.activeInHierarchy)
                    m.StopAllCoroutines();
            }
            else if (!active || (c is Behaviour b && !b.enabled))
            {
                c.OnEngineDisable();
            }
        }

        /// <summary>The subtree goes inactive (OnDisable), gets OnDestroy, then equals null; all at once.</summary>
        internal static void DestroyGameObject(GameObject go)
        {
            if (go.dying)
                return;
            var subtree = new List<GameObject>();
            Collect(go, subtree);
            foreach (GameObject g in subtree)
                g.dying = true;
            foreach (bool disabling in new[] { true, false })
            {
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToArray())
                        Retire(c, disabling);
                }
            }
            foreach (GameObject g in subtree)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                    c.destroyed = true;
                all.Remove(g);
            }
            if (go.transform.parentTransform is null)
                roots.Remove(go.transform);
            else
                detach.Add(go);
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            if (go.destroyed || go.dying)
                return;
            list.Add(go);
            foreach (Transform child in go.transform.children)
                Collect(child.owner, list);
        }

        internal static void DestroyComponent(Component c)
        {
            Retire(c, true);
            Retire(c, false);
            c.destroyed = true;
            c.owner.components.Remove(c);
        }

        /// <summary>For a component that goes away: first OnDisable (and its coroutines and invokes stop), then OnDestroy.</summary>
        static void Retire(Component c, bool disabling)
        {
            if (!(c is MonoBehaviour m))
            {
                if (disabling)
                    c.OnEngineDisable();
                return;
            }
            if (disabling)
            {
                m.StopAllCoroutines();
                invokes.RemoveAll(i => ReferenceEquals(i.target, m));
                if (m.enableSent)
                {
                    m.enableSent = false;
                    Send(m, "OnDisable");
                }
            }
            else if (m.awoken)
            {
                Send(m, "OnDestroy");
            }
        }

        // ---- Messages ----

        /// <summary>The message method by name on the type or its bases (most derived first), private too.</summary>
        internal static MethodInfo FindMessage(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (messages.TryGetValue(key, out MethodInfo found))
                return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == parameters && !method.ContainsGenericParameters)
                    {
                        found = method;
                        break;
                    }
                }
                if (found != null)
                    break;
            }
            messages[key] = found;
            return found;
        }

        static object Call(MethodInfo method, object target, params object[] args)
        {
            return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        static void Send(MonoBehaviour m, string message)
        {
            MethodInfo method = FindMessage(m.GetType(), message, 0);
            if (method == null)
                return;
            object result = Call(method, m);
            if (message == "Start" && result is IEnumerator routine)
                m.StartCoroutine(routine);
        }

        /// <summary>Sends a one-argument message to the scripts of an object (disabled ones too, as Unity does for triggers).</summary>
        internal static void SendToObject(GameObject go, string message, object argument)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour m && m.awoken && !m.destroyed && go.activeInHierarchy)
                {
                    MethodInfo method = FindMessage(m.GetType(), message, 1);
                    if (method != null && method.GetParameters()[0].ParameterType.IsInstanceOfType(argument))
                        Call(method, m, argument);
                }
            }
        }

        // ---- Frames ----

        /// <summary>Runs frames (see the class summary for the order within a frame).</summary>
        public static void Step(int frames = 1)
        {
            for (int f = 0; f < frames; f++)
            {
                clock += frameTime;
                Time.frameCount++;
                Time.deltaTime = frameTime;
                Time.time = (float)clock;
                RunStarts();
                RunMessage("Update");
                RunMessage("LateUpdate");
                RunInvokes();
                RunCoroutines();
                Physics.Step(frameTime);
                foreach (GameObject go in detach)
                    go.transform.parentTransform?.children.Remove(go.transform);
                detach.Clear();
                scripts.RemoveAll(m => m.destroyed);
                cameras.RemoveAll(c => c.destroyed);
                frameEnded?.Invoke();
            }
        }

        /// <summary>Steps frames until that much game time has passed.</summary>
        public static void Wait(float seconds)
        {
            double end = clock + seconds;
            while (clock < end - 1e-6)
                Step();
        }

        static void RunStarts()
        {
            bool any = true;
            while (any)
            {
                any = false;
                foreach (MonoBehaviour m in scripts.ToArray())
                {
                    if (!m.started && m.awoken && m.enableSent && !m.destroyed && m.isActiveAndEnabled)
                    {
                        m.started = true;
                        any = true;
                        Send(m, "Start");
                    }
                }
            }
        }

        /// <summary>
        /// By index, without a copy: scripts made meanwhile are appended and not started yet, so they
        /// are skipped as a copy would skip them; nothing leaves the list before the end of the frame.
        /// </summary>
        static void RunMessage(string message)
        {
            for (int i = 0; i < scripts.Count; i++)
            {
                MonoBehaviour m = scripts[i];
                if (m.started && !m.destroyed && m.enableSent && m.isActiveAndEnabled)
                    Send(m, message);
            }
        }

        static void RunInvokes()
        {
            var due = invokes.FindAll(i => i.due <= Time.time + 1e-5f);
            invokes.RemoveAll(i => i.due <= Time.time + 1e-5f);
            foreach (PendingInvoke i in due)
            {
                if (!i.target.destroyed)
                    Call(i.method, i.target);
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.owner.destroyed)
                    c.done = true;
                if (!c.done && c.Ready)
                    c.Advance();
            }
            coroutines.RemoveAll(c => c.done);
        }
    }
}
