// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): Object and the inspector attributes.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        static int lastId;
        readonly int instanceId = ++lastId;
        string objectName;
        internal bool destroyed;

        public int GetInstanceID() { return instanceId; }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        /// <summary>
        /// Destroys at once: OnDisable and OnDestroy run now and the object equals null from now on.
        /// A destroyed GameObject stays among its parent's children until the end of the frame, as in Unity.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            if (obj is GameObject go)
                Host.DestroyGameObject(go);
            else if (obj is Transform t)
                Host.DestroyGameObject(t.gameObject);
            else if (obj is Component c)
                Host.DestroyComponent(c);
            else
                obj.destroyed = true;
        }

        /// <summary>The first component of type T on an active object of the scene (enabled or not).</summary>
        public static T FindObjectOfType<T>()
        {
            foreach (GameObject go in Host.objects)
            {
                if (!go.activeInHierarchy)
                    continue;
                if (go is T self)
                    return self;
                foreach (Component c in go.components)
                {
                    if (c is T found && !c.destroyed)
                        return found;
                }
            }
            return default;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>Reference equality (a destroyed object also equals null), so collections keep distinct objects apart.</summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other) || (other is null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }
    }

    /// <summary>Inspector attributes: kept for the scripts to compile, no effect.</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    /// <summary>Inspector attribute (no effect).</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    /// <summary>Inspector attribute (no effect).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    /// <summary>Inspector attribute (no effect).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    /// <summary>Inspector attribute (no effect).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}
