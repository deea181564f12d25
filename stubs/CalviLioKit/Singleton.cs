// Small working replacement of the maker's kit, which is not served: the singleton base.
using UnityEngine;

namespace CalviLioKit
{
    /// <summary>
    /// Base of the scene's one-of-a-kind managers. The instance is found lazily, so subclasses keep
    /// their own private Awake; it is looked up again once the cached one is destroyed.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        static T cached;

        public static T instance
        {
            get
            {
                if (cached == null)
                {
                    cached = FindObjectOfType<T>();
                }
                return cached;
            }
        }
    }
}
