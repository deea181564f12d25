// A small working replacement of DOTween, which no registry serves: the manager and its runner.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Keeps the live tweens and advances them once a frame from its own behaviour on a
    /// "[DOTween]" object, made when the first tween is. Tweens made during a tick join on the
    /// next one; Host.Reset clears them all and the runner is made again when needed.
    /// </summary>
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>(), added = new List<Tween>();
        static DOTweenComponent runner;

        static DOTween()
        {
            Host.reset += () =>
            {
                tweens.AddRange(added);
                tweens.ForEach(t => t.active = false);
                tweens.Clear();
                added.Clear();
                runner = null;
            };
        }

        /// <summary>A new empty sequence; it plays from the next tick.</summary>
        public static Sequence Sequence()
        {
            return new Sequence(null, 0);
        }

        /// <summary>Kills the live tweens of a target without completing them (complete = true is not supported); returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = Find(targetOrId);
            found.ForEach(t => t.Stop(complete));
            return found.Count;
        }

        /// <summary>Whether a tween of this target is live, in its delay too.</summary>
        public static bool IsTweening(object targetOrId, bool alsoCheckIfIsPlaying = false)
        {
            return Find(targetOrId).Count > 0;
        }

        static List<Tween> Find(object target)
        {
            var found = new List<Tween>();
            if (target != null)
            {
                System.Predicate<Tween> match = t => Live(t) && ReferenceEquals(t.target, target);
                found.AddRange(tweens.FindAll(match));
                found.AddRange(added.FindAll(match));
            }
            return found;
        }

        /// <summary>Whether the tween still runs; a destroyed target kills its tweens silently.</summary>
        static bool Live(Tween t)
        {
            if (t.active && t.target is Object o && o == null)
            {
                t.active = false;
            }
            return t.active;
        }

        internal static void Add(Tween tween)
        {
            if (runner == null)
            {
                runner = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            }
            added.Add(tween);
        }

        /// <summary>One frame: the live tweens advance in the order they were made.</summary>
        internal static void Tick(float dt)
        {
            tweens.AddRange(added);
            added.Clear();
            for (int i = 0, n = tweens.Count; i < n; i++)
            {
                if (Live(tweens[i]))
                {
                    tweens[i].Update(dt);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    /// <summary>The behaviour on "[DOTween]" that ticks the tweens every frame.</summary>
    internal sealed class DOTweenComponent : MonoBehaviour
    {
        void Update()
        {
            DOTween.Tick(Time.deltaTime);
        }
    }
}
