// Small working replacement of the maker's kit, which is not served: the analytics service.
using System.Collections.Generic;
using UnityEngine;

namespace CalviLioKit
{
    /// <summary>
    /// Stands in for the analytics service: keeps every event posted, in order.
    /// </summary>
    public class AnalyticsKit : MonoBehaviour
    {
        public readonly List<(string name, Dictionary<string, object> parameters)> posted =
            new List<(string name, Dictionary<string, object> parameters)>();

        public void Post(string eventName, Dictionary<string, object> parameters)
        {
            posted.Add((eventName, parameters));
        }
    }
}
