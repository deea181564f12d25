// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): UI image and button, UnityEvent, the blur effect.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>A list of listeners called in order by Invoke.</summary>
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction call in listeners.ToArray())
                call();
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>A UI image: only its colour (nothing is drawn).</summary>
    public class Image : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    /// <summary>
    /// A UI button: a click (a tap reaching it through the EventSystem) invokes onClick while it is
    /// active and enabled.
    /// </summary>
    public class Button : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>The event a click invokes.</summary>
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled)
                onClick.Invoke();
        }
    }
}

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>The camera blur effect: a behaviour, on or off (nothing is drawn).</summary>
    public class BlurOptimized : UnityEngine.MonoBehaviour
    {
    }
}
