// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): Component, Behaviour, MonoBehaviour, coroutines.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Something attached to a GameObject; the GetComponent family forwards to it.</summary>
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }

        /// <summary>Called by the engine when the component stops being active and enabled.</summary>
        internal virtual void OnEngineDisable()
        {
        }
    }

    /// <summary>A component that can be enabled and disabled; MonoBehaviours get OnEnable/OnDisable.</summary>
    public class Behaviour : Component
    {
        bool enabledFlag = true;

        public bool enabled
        {
            get { return enabledFlag; }
            set
            {
                if (enabledFlag == value)
                    return;
                enabledFlag = value;
                if (!destroyed)
                    Host.SyncComponent(this);
            }
        }

        public bool isActiveAndEnabled { get { return enabledFlag && !destroyed && owner.activeInHierarchy; } }
    }

    /// <summary>
    /// Base of the scripts. Message methods (Awake, OnEnable, Start, Update, OnDisable, OnDestroy,
    /// OnTriggerEnter/Exit) are found by name, private ones too, and called by the Host.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableSent;
        internal bool started;
        internal readonly List<Coroutine> routines = new List<Coroutine>();

        /// <summary>Runs the routine now up to its first yield, then each frame as its yields ask.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
                return null;
            if (destroyed || !owner.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            routines.Add(coroutine);
            Host.coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in routines)
                c.done = true;
            routines.Clear();
        }

        /// <summary>Calls the named method after the delay, even while the object is inactive.</summary>
        public void Invoke(string methodName, float time)
        {
            var method = Host.FindMessage(GetType(), methodName, 0);
            if (method == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Host.invokes.Add(new Host.PendingInvoke { target = this, method = method, due = Time.time + time });
        }
    }

    /// <summary>Base of what a coroutine may yield.</summary>
    public class YieldInstruction
    {
    }

    /// <summary>Resumes the coroutine once that much game time has passed.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>
    /// A running coroutine: a stack of iterators (a yielded IEnumerator runs nested). Yielding null
    /// or anything else waits one frame; WaitForSeconds waits game time; a Coroutine waits for its end.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        float resumeTime;
        int resumeFrame;
        Coroutine waitFor;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready
        {
            get { return (waitFor == null || waitFor.done) && Time.frameCount >= resumeFrame && Time.time >= resumeTime - 1e-5f; }
        }

        internal void Advance()
        {
            waitFor = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                if (!top.MoveNext())
                {
                    stack.Pop();
                    if (stack.Count == 0)
                    {
                        done = true;
                        owner.routines.Remove(this);
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                resumeTime = 0f;
                resumeFrame = Time.frameCount + 1;
                if (current is WaitForSeconds wait)
                {
                    resumeTime = Time.time + wait.seconds;
                    resumeFrame = 0;
                }
                else if (current is Coroutine other)
                {
                    waitFor = other;
                    resumeFrame = 0;
                }
                return;
            }
        }
    }
}
