// Stand-in for DOTween (DG.Tweening), which is not served here: DOMove with its eases, moved by the
// engine stand-in's frame step.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// This stub has only three eases, with OutQuad as the fallback; DOTween's Ease enum has many
    /// more, such as Linear.
    /// </summary>
    public enum Ease { OutQuad, InCirc, InOutCirc }

    public delegate void TweenCallback();

    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, elapsed;
        internal Ease ease;
        internal TweenCallback onComplete;

        public Tweener SetEase(Ease ease) { this.ease = ease; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>Moves the target; true once the tween is over (or its target is gone).</summary>
        internal bool Tick(float deltaTime)
        {
            if (!target) return true;
            elapsed += deltaTime;
            float t = Math.Min(1f, elapsed / duration);
            target.position = Vector3.Lerp(from, to, Evaluate(t));
            if (t < 1f) return false;
            onComplete?.Invoke();
            return true;
        }

        float Evaluate(float t) => ease switch
        {
            Ease.InCirc => 1 - MathF.Sqrt(1 - t * t),
            Ease.InOutCirc => t < 0.5f ? (1 - MathF.Sqrt(1 - 4 * t * t)) / 2 : (MathF.Sqrt(1 - (2 - 2 * t) * (2 - 2 * t)) + 1) / 2,
            _ => t * (2 - t),
        };
    }

    public static class ShortcutExtensions
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var tween = new Tweener { target = target, from = target.position, to = endValue, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tweener t in tweens.ToList())
                if (t.Tick(deltaTime)) tweens.Remove(t);
        }
    }
}
