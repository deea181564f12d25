// A small working replacement of DOTween, which no registry serves: the ease curves.
using System;

namespace DG.Tweening
{
    /// <summary>
    /// The ease curves that the scripts name (Robert Penner's equations). Tweeners default to
    /// OutQuad, sequences to Linear.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad,
        OutQuint,
        InOutQuint,
        InExpo,
        OutExpo,
        InOutExpo,
        OutBack,
        OutElastic,
        OutBounce
    }

    /// <summary>
    /// Maps the elapsed part of a loop (0 to 1) to the eased part of the change; Back and Elastic
    /// overshoot past 1. Back overshoots by 1.70158, Elastic has amplitude 1.70158 and period 0.3.
    /// </summary>
    internal static class EaseCurve
    {
        const float Overshoot = 1.70158f, Period = 0.3f;

        internal static float Evaluate(Ease ease, float p)
        {
            float q = 1 - p;
            switch (ease)
            {
                case Ease.Linear: return p;
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return 1 - q * q;
                case Ease.InOutQuad: return p < 0.5f ? 2 * p * p : 1 - 2 * q * q;
                case Ease.OutQuint: return 1 - Pow(q, 5);
                case Ease.InOutQuint: return p < 0.5f ? 16 * Pow(p, 5) : 1 - 16 * Pow(q, 5);
                case Ease.InExpo: return p <= 0 ? 0 : Pow(2, 10 * p - 10);
                case Ease.OutExpo: return p >= 1 ? 1 : 1 - Pow(2, -10 * p);
                case Ease.InOutExpo:
                    if (p <= 0 || p >= 1) return p <= 0 ? 0 : 1;
                    return p < 0.5f ? Pow(2, 20 * p - 10) / 2 : 1 - Pow(2, 10 - 20 * p) / 2;
                case Ease.OutBack: return 1 + q * q * (Overshoot - (Overshoot + 1) * q);
                case Ease.OutElastic:
                    if (p <= 0 || p >= 1) return p <= 0 ? 0 : 1;
                    float s = Period / (2 * (float)Math.PI) * (float)Math.Asin(1 / Overshoot);
                    double wave = Math.Sin((p - s) * 2 * Math.PI / Period);
                    return Overshoot * Pow(2, -10 * p) * (float)wave + 1;
                default: return Bounce(p);
            }
        }

        static float Pow(float x, float y)
        {
            return (float)Math.Pow(x, y);
        }

        static float Arc(float x)
        {
            return 7.5625f * x * x;
        }

        /// <summary>OutBounce: four falling arcs of shrinking height.</summary>
        static float Bounce(float p)
        {
            const float w = 2.75f;
            if (p < 1 / w) return Arc(p);
            if (p < 2 / w) return Arc(p - 1.5f / w) + 0.75f;
            if (p < 2.5f / w) return Arc(p - 2.25f / w) + 0.9375f;
            return Arc(p - 2.625f / w) + 0.984375f;
        }
    }
}
