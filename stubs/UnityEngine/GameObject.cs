// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): GameObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A scene object: name, tag, layer, active flag and an ordered list of components, the Transform first.
    /// Created objects join the scene at once; they are woken by Host.Load, or at once after it.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeFlag = true;
        internal bool dying;
        Transform ownTransform;

        public GameObject(string name) : this(name, null)
        {
        }

        /// <summary>Passing typeof(RectTransform) makes the transform a RectTransform, as in Unity.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            ownTransform = rect ? new RectTransform() : new Transform();
            ownTransform.owner = this;
            this.components.Add(ownTransform);
            Host.Register(this);
            if (components == null)
                return;
            foreach (Type type in components)
            {
                if (type != typeof(RectTransform) && type != typeof(Transform))
                    AddComponent(type);
            }
        }

        public Transform transform { get { return ownTransform; } }
        public GameObject gameObject { get { return this; } }
        /// <summary>
        /// Any string is kept as the tag in this stub, unlike Unity, which throws when the tag is
        /// not defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is stored as the layer here, while Unity accepts only layers 0 to 31 and logs an
        /// error for others.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf { get { return activeFlag; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = ownTransform; t is not null; t = t.parentTransform)
                {
                    if (!t.owner.activeFlag || t.owner.destroyed || t.owner.dying)
                        return false;
                }
                return true;
            }
        }

        /// <summary>Activating wakes the subtree (Awake the first time, then OnEnable); deactivating sends OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed)
                return;
            activeFlag = value;
            Host.Sync(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) || type == typeof(Transform))
            {
                if (type == typeof(RectTransform) && !(ownTransform is RectTransform))
                {
                    var rect = new RectTransform();
                    rect.CopyFrom(ownTransform);
                    rect.owner = this;
                    components[0] = rect;
                    ownTransform = rect;
                }
                return ownTransform;
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.owner = this;
            components.Add(component);
            Host.Added(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                    return t;
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
            {
                if (c is T t)
                    list.Add(t);
            }
            return list.ToArray();
        }

        /// <summary>This object, then its children depth first; inactive objects only when asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return default;
            T found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (Transform child in ownTransform.children)
            {
                if (child.owner.destroyed || (!includeInactive && !child.owner.activeFlag))
                    continue;
                found = child.owner.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy)
                Collect(list, includeInactive);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool includeInactive)
        {
            list.AddRange(GetComponents<T>());
            foreach (Transform child in ownTransform.children)
            {
                if (!child.owner.destroyed && (includeInactive || child.owner.activeFlag))
                    child.owner.Collect(list, includeInactive);
            }
        }

        /// <summary>This object, then its parents; only active objects are searched, as in Unity.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t is not null; t = t.parentTransform)
            {
                if (!t.owner.activeInHierarchy)
                    continue;
                T found = t.owner.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }
    }
}
