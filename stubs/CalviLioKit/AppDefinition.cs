// Small working replacement of the maker's kit, which is not served: the app's definition.
using UnityEngine;

namespace CalviLioKit
{
    /// <summary>
    /// isFullVersion stays false unless a purchase succeeds (GameManager sets it).
    /// </summary>
    public class AppDefinition : MonoBehaviour
    {
        public string inAppId;
        public bool isFullVersion;
    }
}
