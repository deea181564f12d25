// A small working replacement of DOTween, which no registry serves: tween settings and control.
namespace DG.Tweening
{
    /// <summary>
    /// Chained settings and callbacks; each returns the tween with its own static type. Set them
    /// as the tween is made, before it starts.
    /// </summary>
    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>Plays the tween loops times (-1 for ever), each loop from the start.</summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            return t.SetLoops(loops, LoopType.Restart);
        }

        /// <summary>Plays the tween loops times (-1 for ever); Yoyo plays every other loop backwards.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        /// <summary>The end value becomes the start value plus the given one.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        /// <summary>Fires when the delay ends, once the start values are taken.</summary>
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStart = action;
            return t;
        }

        /// <summary>Fires on every tick that sets the values.</summary>
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        /// <summary>Fires at the end of every loop, the last one too.</summary>
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }

        /// <summary>Fires once the final value is set; never for a killed tween.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }

        /// <summary>A callback at the current end of the sequence.</summary>
        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(callback);
            return s;
        }
    }

    /// <summary>Control of a made tween.</summary>
    public static class TweenExtensions
    {
        /// <summary>Stops the tween without completing it (complete = true is not supported).</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            t?.Stop(complete);
        }
    }
}
