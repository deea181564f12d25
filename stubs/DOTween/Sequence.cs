// A small working replacement of DOTween, which no registry serves: sequences.
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// A timeline of intervals and callbacks (DOTween.Sequence()), or a jump (DOJump): each
    /// callback fires once per loop, when the sequence's time reaches it; a callback placed at
    /// the start fires on the first tick.
    /// </summary>
    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        int next, loop;

        internal Sequence(object target, float duration) : base(target, duration, Ease.Linear)
        {
        }

        internal void AddCallback(TweenCallback callback)
        {
            callbacks.Add(new KeyValuePair<float, TweenCallback>(duration, callback));
        }

        internal override void Pass(float time, int loop)
        {
            if (loop != this.loop)
            {
                this.loop = loop;
                next = 0;
            }
            while (active && next < callbacks.Count && callbacks[next].Key <= time + Eps)
            {
                callbacks[next++].Value?.Invoke();
            }
        }
    }
}
