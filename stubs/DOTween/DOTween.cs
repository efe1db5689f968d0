// Stand-in for the DOTween tweening library: tweens that move a value over game time with their
// ease, delay and id, then call OnComplete. The engine stand-in updates them once a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        OutCubic,
        InBack,
        OutBack,
        InOutBack
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        /// <summary>
        /// Kills, without completing, the tweens with this id.
        /// </summary>
        public static int Kill(object targetOrId)
        {
            return tweens.RemoveAll(t => Equals(t.id, targetOrId));
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (!tweens.Contains(t))
                {
                    continue;
                }
                if (t.target == null)
                {
                    tweens.Remove(t);
                    continue;
                }
                t.Advance(deltaTime);
            }
        }
    }

    public class Tweener
    {
        const float C1 = 1.70158f;
        const float C2 = C1 * 1.525f;
        const float C3 = C1 + 1f;

        internal readonly UnityEngine.Object target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 end;
        readonly float duration;
        Vector3 start;
        bool started;
        float delay;
        double elapsed;
        Ease ease = Ease.OutQuad;
        AnimationCurve curve;
        internal object id;
        TweenCallback onComplete;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.duration = duration;
            DOTween.tweens.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            curve = null;
            return this;
        }

        public Tweener SetEase(AnimationCurve animCurve)
        {
            curve = animCurve;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetId(object id)
        {
            this.id = id;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal void Restart()
        {
            elapsed = 0;
            started = false;
        }

        internal void Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay - 1e-4)
            {
                return;
            }
            if (!started)
            {
                started = true;
                start = getter();
            }
            double t = duration <= 0f ? 1 : (elapsed - delay) / duration;
            if (t >= 1 - 1e-4)
            {
                setter(end);
                DOTween.tweens.Remove(this);
                onComplete?.Invoke();
                return;
            }
            float e = Evaluate((float)t);
            setter(new Vector3(start.x + (end.x - start.x) * e, start.y + (end.y - start.y) * e, start.z + (end.z - start.z) * e));
        }

        float Evaluate(float t)
        {
            if (curve != null)
            {
                return curve.Evaluate(t);
            }
            switch (ease)
            {
                case Ease.OutCubic: return 1f - (1f - t) * (1f - t) * (1f - t);
                case Ease.InBack: return C3 * t * t * t - C1 * t * t;
                case Ease.OutBack: return 1f + C3 * (t - 1f) * (t - 1f) * (t - 1f) + C1 * (t - 1f) * (t - 1f);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? (2f * t) * (2f * t) * ((C2 + 1f) * 2f * t - C2) / 2f
                        : ((2f * t - 2f) * (2f * t - 2f) * ((C2 + 1f) * (t * 2f - 2f) + C2) + 2f) / 2f;
                default: return 1f - (1f - t) * (1f - t);
            }
        }
    }
}
