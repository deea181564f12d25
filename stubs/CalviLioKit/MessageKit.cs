// Small working replacement of the maker's kit, which is not served: messages by id.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CalviLioKit
{
    /// <summary>
    /// Parameterless messages by integer id. Observers are forgotten when the host resets the scene.
    /// </summary>
    public static class MessageKit
    {
        static readonly Dictionary<int, List<Action>> observers = new Dictionary<int, List<Action>>();

        static MessageKit()
        {
            Host.reset += observers.Clear;
        }

        public static void AddObserver(int messageType, Action handler)
        {
            if (!observers.TryGetValue(messageType, out List<Action> handlers))
            {
                observers[messageType] = handlers = new List<Action>();
            }
            handlers.Add(handler);
        }

        public static void RemoveObserver(int messageType, Action handler)
        {
            if (observers.TryGetValue(messageType, out List<Action> handlers))
            {
                handlers.Remove(handler);
            }
        }

        /// <summary>
        /// Calls the observers registered when the post starts, in the order they were added.
        /// </summary>
        public static void Post(int messageType)
        {
            if (observers.TryGetValue(messageType, out List<Action> handlers))
            {
                foreach (Action handler in handlers.ToArray())
                {
                    handler();
                }
            }
        }
    }
}
