// A small working replacement of DOTween, which no registry serves: the shortcuts that make tweens.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Transform tweens (their target is the Transform): moves, jumps, rotations and scales. A
    /// single-axis tween sets only its axis, so tweens of other axes run beside it.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Move(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, false, 0, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, false, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, false, 2, endValue, duration, snapping);
        }

        /// <summary>Moves to a world position with numJumps arcs of jumpPower in y; x and z move linearly.</summary>
        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration,
            bool snapping = false)
        {
            return Jump(target, () => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration,
                snapping);
        }

        /// <summary>DOJump in the parent's space.</summary>
        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration,
            bool snapping = false)
        {
            return Jump(target, () => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration,
                snapping);
        }

        /// <summary>Rotates in world space to the Euler angles (or by them, with LocalAxisAdd).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.rotation, q => target.rotation = q, endValue, duration, mode);
        }

        /// <summary>Rotates in the parent's space to the Euler angles (or by them, with LocalAxisAdd).</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration,
            RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, () => target.localRotation, q => target.localRotation = q, endValue, duration, mode);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Move(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return Axis(target, true, 0, endValue, duration, false);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, true, 1, endValue, duration, false);
        }

        /// <summary>Kills the tweens whose target is this component (a Transform for the shortcuts above).</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            // When complete is true, DOTween completes these tweens and then kills them. This stub
            // throws NotSupportedException instead, so only complete = false works here.
            return DOTween.Kill(target, complete);
        }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snapping)
        {
            return Tweener.To(target, get, set, end, duration,
                (a, b, p) => Snap(a + (b - a) * p, snapping), (a, b) => a + b);
        }

        static Tweener Move(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping)
        {
            return Tweener.To(target, get, set, end, duration,
                (a, b, p) => Snap(Vector3.LerpUnclamped(a, b, p), snapping), (a, b) => a + b);
        }

        /// <summary>Tweens one axis of the local position or scale.</summary>
        static Tweener Axis(Transform target, bool scale, int axis, float end, float duration, bool snapping)
        {
            return Float(target, () => (scale ? target.localScale : target.localPosition)[axis], x =>
            {
                Vector3 v = scale ? target.localScale : target.localPosition;
                v[axis] = x;
                if (scale)
                {
                    target.localScale = v;
                }
                else
                {
                    target.localPosition = v;
                }
            }, end, duration, snapping);
        }

        static Sequence Jump(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float power, int jumps,
            float duration, bool snapping)
        {
            jumps = Math.Max(jumps, 1);
            Sequence s = new Sequence(target, duration);
            s.startup = () =>
            {
                Vector3 a = get();
                return p =>
                {
                    float f = p * jumps - (float)Math.Floor(p * jumps);
                    Vector3 v = Vector3.LerpUnclamped(a, end, p);
                    v.y += power * 4 * f * (1 - f);
                    set(Snap(v, snapping));
                };
            };
            return s;
        }

        static Tweener Rotate(Transform target, Func<Quaternion> get, Action<Quaternion> set, Vector3 end, float duration,
            RotateMode mode)
        {
            Tweener t = new Tweener(target, duration);
            t.startup = () =>
            {
                Quaternion a = get();
                Vector3 from = a.eulerAngles, to = t.relative ? from + end : end;
                if (mode == RotateMode.LocalAxisAdd)
                {
                    return p => set(a * Quaternion.Euler(end * p));
                }
                if (mode == RotateMode.FastBeyond360)
                {
                    return p => set(Quaternion.Euler(from + (to - from) * p));
                }
                // Fast: the shortest arc from a to b, as an angle about one axis, eased along.
                Quaternion b = Quaternion.Euler(to), d = Quaternion.Inverse(a) * b;
                float sign = d.w < 0 ? -1 : 1;
                Vector3 axis = new Vector3(d.x, d.y, d.z) * sign;
                float angle = 2 * (float)Math.Acos(Math.Min(1, d.w * sign)) * Mathf.Rad2Deg;
                if (axis.magnitude < 1e-5f)
                {
                    return p => set(b);
                }
                return p => set(a * Quaternion.AngleAxis(angle * p, axis));
            };
            return t;
        }

        static float Snap(float x, bool snapping)
        {
            return snapping ? (float)Math.Round(x) : x;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Snap(v.x, true), Snap(v.y, true), Snap(v.z, true)) : v;
        }
    }

    /// <summary>The AudioSource shortcut: a fade of the volume (its target is the AudioSource).</summary>
    public static class DOTweenModuleAudio
    {
        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.volume, v => target.volume = v, endValue, duration, false);
        }
    }

    /// <summary>The UI Image shortcuts: colour and alpha (their target is the Image).</summary>
    public static class DOTweenModuleUI
    {
        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Tweener.To(target, () => target.color, c => target.color = c, endValue, duration,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p,
                    a.a + (b.a - a.a) * p), null);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(target, () => target.color.a, a =>
            {
                Color c = target.color;
                c.a = a;
                target.color = c;
            }, endValue, duration, false);
        }
    }
}
