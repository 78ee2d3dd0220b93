// Replacement for DOTween (DG.Tweening): a small tween engine ticked by the engine stand-in through
// UnityEngine.Engine.TweenTick with scaled time. Only what src/ calls.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    // Unset is the default of a serialized field and plays as the default ease (out-quad).
    public enum Ease { Unset, Linear, InSine, OutSine, InBack, OutBack, OutQuart, OutElastic }

    public enum RotateMode { Fast, LocalAxisAdd }

    public enum PathType { CatmullRom }

    public enum PathMode { Full3D }

    public class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal double elapsed;
        internal Ease ease = Ease.Unset;
        internal float overshoot = 1.70158f;
        internal float period;
        internal TweenCallback onComplete;
        internal bool started;
        internal bool dead;
        internal Action begin;        // reads the start value
        internal Action<float> apply; // sets the value for an eased fraction (1 = the end value)

        internal void Finish()
        {
            if (!started)
            {
                started = true;
                begin();
            }
            apply(1f);
            dead = true;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            t.ease = ease;
            t.overshoot = overshoot;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween
        {
            t.ease = ease;
            t.overshoot = amplitude;
            t.period = period;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        // Drops every tween without completing it (the engine's Reset does not know about tweens).
        public static void KillAll()
        {
            // DOTween's KillAll takes an optional complete flag and returns how many tweens it
            // killed; this one takes nothing and returns nothing.
            foreach (Tween t in tweens)
            {
                t.dead = true;
            }
            tweens.Clear();
        }

        internal static Tweener Add(object target, float duration, Action begin, Action<float> apply)
        {
            // Engine.Reset may clear TweenTick, so make sure the tick is hooked (once) whenever a tween is made.
            UnityEngine.Engine.TweenTick -= Tick;
            UnityEngine.Engine.TweenTick += Tick;
            Tweener t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            tweens.Add(t);
            return t;
        }

        internal static int Kill(object target, bool complete)
        {
            List<Tween> hit = tweens.FindAll(t => ReferenceEquals(t.target, target));
            tweens.RemoveAll(t => ReferenceEquals(t.target, target));
            foreach (Tween t in hit)
            {
                if (complete)
                {
                    t.Finish();
                }
                t.dead = true;
            }
            return hit.Count;
        }

        private static void Tick(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.dead)
                {
                    continue;
                }
                if (t.target is UnityEngine.Object o && !UnityEngine.Object.IsAlive(o))
                {
                    t.dead = true;
                    tweens.Remove(t);
                    continue;
                }
                t.elapsed += dt;
                if (t.elapsed < t.delay)
                {
                    continue;
                }
                if (!t.started)
                {
                    t.started = true;
                    t.begin();
                }
                double run = t.elapsed - t.delay;
                if (run >= t.duration - 1e-5)
                {
                    tweens.Remove(t);
                    t.Finish();
                }
                else
                {
                    t.apply(Evaluate(t, (float)(run / t.duration)));
                }
            }
        }

        private static float Evaluate(Tween tw, float t)
        {
            float s = tw.overshoot;
            switch (tw.ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InSine:
                    return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                case Ease.OutQuart:
                    t -= 1f;
                    return 1f - t * t * t * t;
                case Ease.OutElastic:
                {
                    // period is in seconds (0: 0.3 of the duration); amplitude below 1 plays as 1
                    double p = tw.period > 0 ? tw.period / tw.duration : 0.3;
                    double a = s;
                    double shift;
                    if (a < 1)
                    {
                        a = 1;
                        shift = p / 4;
                    }
                    else
                    {
                        shift = p / (2 * Math.PI) * Math.Asin(1 / a);
                    }
                    return (float)(a * Math.Pow(2, -10 * t) * Math.Sin((t - shift) * 2 * Math.PI / p) + 1);
                }
                default:
                    return t * (2f - t);
            }
        }
    }
}
