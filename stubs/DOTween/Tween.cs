// A small working replacement of DOTween, which no registry serves: tweens and their clock.
using System;

namespace DG.Tweening
{
    /// <summary>A callback without arguments, as the tweens fire them.</summary>
    public delegate void TweenCallback();

    /// <summary>How a looping tween plays its next loop: from the start again, or backwards.</summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// How a rotation reaches its Euler target: Fast by the shortest path, FastBeyond360 through
    /// the full given angles (720 = two turns), LocalAxisAdd by adding the rotation about the
    /// local axes.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }

    /// <summary>
    /// A tween: waits out its delay, then takes its start values (OnStart) and plays its loops,
    /// one eased pass each (OnUpdate every tick, OnStepComplete per loop, OnComplete after the
    /// final value). DOTween's runner advances it once a frame; once over or killed it is inactive.
    /// </summary>
    public abstract class Tween
    {
        /// <summary>Slack for float sums of frame times, so a 0.4 s wait ends on frame 12 of 1/30 s.</summary>
        internal const float Eps = 1e-4f;

        internal readonly object target;
        internal float delay, duration;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool relative, active = true;
        internal TweenCallback onStart, onUpdate, onStepComplete, onComplete;

        /// <summary>Takes the start values when the delay ends; returns the setter for an eased part.</summary>
        internal Func<Action<float>> startup;

        Action<float> apply;
        bool started;
        float waited, position;
        int completedLoops;

        internal Tween(object target, float duration, Ease ease)
        {
            this.target = target;
            this.duration = duration;
            this.ease = ease;
            DOTween.Add(this);
        }

        /// <summary>One tick of dt seconds; time left over from the delay goes to the first loop.</summary>
        internal void Update(float dt)
        {
            if (!started)
            {
                waited += dt;
                if (waited < delay - Eps)
                {
                    return;
                }
                dt = Math.Max(0, waited - delay);
                Start();
            }
            if (active)
            {
                Advance(dt);
            }
        }

        /// <summary>
        /// Stops the tween without completing it. Completing on kill (DOTween's Kill(true)) is not
        /// stood in for: no script asks for it, so it fails loudly rather than differ quietly.
        /// </summary>
        internal void Stop(bool complete)
        {
            if (complete)
            {
                throw new NotSupportedException("Kill with complete = true is not supported by this DOTween stand-in.");
            }
            active = false;
        }

        void Start()
        {
            started = true;
            apply = startup?.Invoke();
            onStart?.Invoke();
        }

        void Advance(float dt)
        {
            position += dt;
            bool forever = loops < 0 && duration > 0;
            int last = forever ? int.MaxValue : Math.Max(loops, 1) - 1;
            bool done = !forever && (duration <= 0 || position >= duration * (last + 1) - Eps);
            int loop = done ? last : (int)((position + Eps) / duration);
            while (completedLoops < loop)
            {
                Render(duration, completedLoops);
                completedLoops++;
                if (active)
                {
                    onStepComplete?.Invoke();
                }
                if (!active)
                {
                    return;
                }
            }
            Render(done ? duration : Math.Max(0, position - loop * duration), loop);
            if (active)
            {
                onUpdate?.Invoke();
            }
            if (active && done)
            {
                active = false;
                onStepComplete?.Invoke();
                onComplete?.Invoke();
            }
        }

        /// <summary>Sets the values for a time within a loop; odd Yoyo loops play backwards.</summary>
        void Render(float time, int loop)
        {
            Pass(time, loop);
            if (active && apply != null)
            {
                float p = duration > 0 ? time / duration : 1;
                apply(EaseCurve.Evaluate(ease, loopType == LoopType.Yoyo && loop % 2 == 1 ? 1 - p : p));
            }
        }

        /// <summary>Sequences fire their callbacks up to this time of the current loop.</summary>
        internal virtual void Pass(float time, int loop)
        {
        }
    }

    /// <summary>A tween of one value (a position, a scale, a rotation, a volume, a colour).</summary>
    public class Tweener : Tween
    {
        internal Tweener(object target, float duration) : base(target, duration, Ease.OutQuad)
        {
        }

        /// <summary>
        /// A tweener from the value read when its delay ends to end (or to start + end when
        /// relative); add may be null where relative makes no sense.
        /// </summary>
        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            Tweener t = new Tweener(target, duration);
            t.startup = () =>
            {
                T a = get();
                T b = t.relative && add != null ? add(a, end) : end;
                return p => set(lerp(a, b, p));
            };
            return t;
        }
    }
}
