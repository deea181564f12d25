// Part of the plain stand-in of the Unity engine (a host program, not rebuilt): the host's touch screen.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// The touch screen, with Unity's EventSystem rules: the host names the touched object; the finger
    /// moves in screen pixels and nothing else is hit-tested while it moves.
    /// </summary>
    public static partial class Host
    {
        static PointerEventData pointer;
        static GameObject over;

        /// <summary>
        /// Whether the touch reaches the object: active, and either an enabled 2D collider on the screen
        /// (its centre in front of Camera.main and within the screen) while an enabled Physics2DRaycaster
        /// exists, or (no 2D collider) a UI Button or Image, which the canvas always reaches.
        /// </summary>
        static bool Hittable(GameObject go)
        {
            if (go == null || !go.activeInHierarchy)
                return false;
            Collider2D collider = go.GetComponent<Collider2D>();
            if (collider != null)
                return collider.enabled && RaycasterOn() && OnScreen(go);
            return go.GetComponent<Button>() != null || go.GetComponent<Image>() != null;
        }

        static bool OnScreen(GameObject go)
        {
            Camera camera = Camera.main;
            if (camera == null)
                return true;
            Vector3 screen = camera.WorldToScreenPoint(Centre(go));
            return screen.z > 0f && screen.x >= 0f && screen.x <= Screen.width && screen.y >= 0f && screen.y <= Screen.height;
        }

        static bool RaycasterOn()
        {
            foreach (MonoBehaviour m in scripts)
            {
                if (m is Physics2DRaycaster && m.isActiveAndEnabled)
                    return true;
            }
            return false;
        }

        /// <summary>Where the finger touches the object: its 2D collider's centre through Camera.main.</summary>
        public static Vector2 ScreenPoint(GameObject go)
        {
            Vector3 world = Centre(go);
            Camera camera = Camera.main;
            return camera != null ? (Vector2)camera.WorldToScreenPoint(world) : new Vector2(Screen.width / 2f, Screen.height / 2f);
        }

        static Vector3 Centre(GameObject go)
        {
            Collider2D collider = go.GetComponent<Collider2D>();
            return go.transform.TransformPoint(collider != null ? (Vector3)collider.offset : Vector3.zero);
        }

        /// <summary>
        /// Puts the finger down on the object. pointerPress is the pointer-down handler up the hierarchy,
        /// else the click handler, else the pointer-up handler; pointerDrag the drag handler up the hierarchy.
        /// </summary>
        public static void Press(GameObject target)
        {
            if (pointer != null)
                Release();
            Vector2 screen = target != null ? ScreenPoint(target) : Vector2.zero;
            pointer = new PointerEventData { position = screen, pressPosition = screen, eligibleForClick = true };
            over = Hittable(target) ? target : null;
            if (over == null)
                return;
            pointer.pointerPressRaycast = new RaycastResult { worldPosition = PressPoint(over, screen) };
            GameObject pressed = ExecuteEvents.ExecuteHierarchy(over, pointer, ExecuteEvents.pointerDownHandler);
            if (pressed == null)
                pressed = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (pressed == null)
                pressed = ExecuteEvents.GetEventHandler<IPointerUpHandler>(over);
            pointer.pointerPress = pressed;
            pointer.pointerDrag = ExecuteEvents.GetEventHandler<IDragHandler>(over);
        }

        /// <summary>The world point under the screen point on the plane of the object (through its centre, facing its forward).</summary>
        static Vector3 PressPoint(GameObject go, Vector2 screen)
        {
            Vector3 centre = Centre(go);
            Camera camera = Camera.main;
            if (camera == null)
                return centre;
            Ray ray = camera.ScreenPointToRay(screen);
            Vector3 normal = go.transform.forward;
            float denominator = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(denominator) < 1e-6f)
                return centre;
            return ray.GetPoint(Vector3.Dot(centre - ray.origin, normal) / denominator);
        }

        /// <summary>
        /// Moves the finger (no hit testing). The first move 10 px or more from the press begins the drag
        /// on pointerDrag; while dragging, each move sends OnDrag to the current pointerDrag.
        /// </summary>
        public static void MoveTo(Vector2 screen)
        {
            if (pointer == null)
                return;
            pointer.delta = screen - pointer.position;
            pointer.position = screen;
            if (pointer.delta.sqrMagnitude == 0f || pointer.pointerDrag == null)
                return;
            if (!pointer.dragging && (pointer.pressPosition - screen).sqrMagnitude >= 100f)
            {
                ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.beginDragHandler);
                pointer.dragging = true;
            }
            if (!pointer.dragging)
                return;
            if (pointer.pointerPress != pointer.pointerDrag)
            {
                ExecuteEvents.Execute(pointer.pointerPress, pointer, ExecuteEvents.pointerUpHandler);
                pointer.eligibleForClick = false;
                pointer.pointerPress = null;
            }
            ExecuteEvents.Execute(pointer.pointerDrag, pointer, ExecuteEvents.dragHandler);
        }

        /// <summary>Moves the finger over the object; a release there counts as over it.</summary>
        public static void MoveTo(GameObject over)
        {
            if (pointer == null)
                return;
            MoveTo(ScreenPoint(over));
            Host.over = Hittable(over) ? over : null;
        }

        /// <summary>
        /// Lifts the finger: OnPointerUp to pointerPress; OnPointerClick when no drag happened and the
        /// finger is over the same click handler; OnEndDrag to pointerDrag when dragging.
        /// </summary>
        public static void Release() { Lift(); }

        /// <summary>Release; returns whether a click was delivered.</summary>
        static bool Lift()
        {
            PointerEventData data = pointer;
            if (data == null)
                return false;
            bool clicked = false;
            ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
            GameObject clickHandler = ExecuteEvents.GetEventHandler<IPointerClickHandler>(over);
            if (data.pointerPress != null && data.pointerPress == clickHandler && data.eligibleForClick && !data.dragging)
                clicked = ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerClickHandler);
            data.eligibleForClick = false;
            data.pointerPress = null;
            if (data.pointerDrag != null && data.dragging)
                ExecuteEvents.Execute(data.pointerDrag, data, ExecuteEvents.endDragHandler);
            data.dragging = false;
            data.pointerDrag = null;
            pointer = null;
            over = null;
            return clicked;
        }

        /// <summary>Press and release on the object (no frame between); true when a click was delivered (a Button's onClick included).</summary>
        public static bool Tap(GameObject target)
        {
            Press(target);
            return Lift();
        }

        /// <summary>
        /// Press on one object, move in steps to another with a frame after each, hold there for
        /// holdFrames more frames, release over it.
        /// </summary>
        public static void Drag(GameObject from, GameObject over, int steps = 10, int holdFrames = 0)
        {
            Press(from);
            Vector2 start = pointer.position, end = ScreenPoint(over);
            for (int i = 1; i < steps; i++)
            {
                MoveTo(Vector2.Lerp(start, end, (float)i / steps));
                Step();
            }
            MoveTo(over);
            Step(1 + holdFrames);
            Release();
        }

        /// <summary>Press on the object, move in steps to the screen point with a frame after each, release.</summary>
        public static void Drag(GameObject from, Vector2 screenTo, int steps = 10)
        {
            Press(from);
            Vector2 start = pointer.position;
            for (int i = 1; i <= steps; i++)
            {
                MoveTo(Vector2.Lerp(start, screenTo, (float)i / steps));
                Step();
            }
            Release();
        }
    }
}
