// Stand-in for the tween library DG.Tweening: the members the scripts call, run on the engine stand-in's
// simulated clock. Each tween waits its delay, moves from its start value to its end value over its duration
// (linear easing), lands exactly on the end value and then calls OnComplete once. What the setter or OnComplete
// throws is logged as the engine logs it, and the tween goes on.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InBack,
        OutBack,
        OutBounce
    }

    public class Tween
    {
        internal float delay, duration, elapsed;
        internal bool speedBased;
        internal TweenCallback onComplete;
        internal Sequence sequence;

        /// <summary>Called when the delay is over; gives the setter for the eased progress and the distance for speed-based tweens.</summary>
        internal Func<(Action<float> apply, float distance)> begin;
        Action<float> apply;

        /// <summary>Advances the tween; true once it has completed.</summary>
        internal virtual bool Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
            {
                return false;
            }
            if (apply == null)
            {
                var b = begin();
                apply = b.apply;
                if (speedBased && sequence == null)
                {
                    duration = b.distance / duration;
                }
            }
            float p = duration <= 0 ? 1 : Math.Min(1, (elapsed - delay) / duration);
            EngineLoop.Guard(() => apply(p));
            return p >= 1;
        }

        internal void Complete()
        {
            if (onComplete != null)
            {
                EngineLoop.Guard(() => onComplete());
            }
        }
    }

    public class Tweener : Tween
    {
    }

    /// <summary>Joined tweens all start with the sequence; it completes once every one of them has.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> items = new List<Tween>();

        public Sequence Join(Tween t)
        {
            DOTween.tweens.Remove(t);
            t.sequence = this;
            items.Add(t);
            return this;
        }

        internal override bool Advance(float dt)
        {
            foreach (var t in items.ToList())
            {
                if (t.Advance(dt))
                {
                    items.Remove(t);
                    t.Complete();
                }
            }
            return items.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();

        internal static void Update(float dt)
        {
            foreach (var t in tweens.ToList())
            {
                if (tweens.Contains(t) && t.Advance(dt))
                {
                    tweens.Remove(t);
                    t.Complete();
                }
            }
        }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        internal static Tweener Float(Func<float> get, Action<float> set, float end, float duration)
        {
            return Add(new Tweener
            {
                duration = duration,
                begin = () =>
                {
                    float from = get();
                    return (p => set(p >= 1 ? end : from + (end - from) * p), Math.Abs(end - from));
                }
            });
        }

        internal static Tweener Vector(Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration)
        {
            return Add(new Tweener
            {
                duration = duration,
                begin = () =>
                {
                    Vector3 from = get(), to = end(from);
                    return (p => set(p >= 1 ? to : Vector3.LerpUnclamped(from, to, p)), (to - from).magnitude);
                }
            });
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Float(() => getter(), v => setter(v), endValue, duration);
        }

        /// <summary>An empty sequence completes on the next update.</summary>
        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>
        /// The ease is ignored and every tween here runs linearly, while DOTween applies the given
        /// ease, and OutQuad when none is set.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => t;

        /// <summary>
        /// Also ignored; in DOTween, amplitude and period shape the elastic and back eases.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease, float amplitude, float period) where T : Tween => t;

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        /// <summary>The duration becomes units per second; a tween joined to a sequence keeps it as a duration.</summary>
        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = true;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Vector(() => t.position, v => t.position = v, from => endValue, duration);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.Vector(() => t.position, v => t.position = v, from => new Vector3(from.x, endValue, from.z), duration);
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Vector(() => t.localPosition, v => t.localPosition = v, from => endValue, duration);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration)
        {
            return DOTween.Vector(() => t.localPosition, v => t.localPosition = v, from => new Vector3(endValue, from.y, from.z), duration);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration)
        {
            return DOTween.Vector(() => t.localPosition, v => t.localPosition = v, from => new Vector3(from.x, endValue, from.z), duration);
        }

        /// <summary>Moves by the amount, adding to whatever else moves the object.</summary>
        public static Tweener DOBlendableLocalMoveBy(this Transform t, Vector3 byValue, float duration)
        {
            float done = 0;
            return DOTween.Float(() => 0, p => { t.localPosition += byValue * (p - done); done = p; }, 1, duration);
        }

        /// <summary>Shakes around the start position, weaker as it goes, and ends on it.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, Vector3 strength, int vibrato, float randomness)
        {
            // vibrato and randomness are ignored: the offset is a new random one on each update,
            // scaled down by the progress. DOTween uses vibrato to set how many shakes there are
            // and randomness to limit their angles.
            var origin = t.localPosition;
            return DOTween.Float(() => 0, p => t.localPosition = origin + Vector3.Scale(strength, new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), 0)) * (1 - p), 1, duration);
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            return t.DOScale(Vector3.one * endValue, duration);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return DOTween.Vector(() => t.localScale, v => t.localScale = v, from => endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform t, float endValue, float duration)
        {
            return DOTween.Float(() => t.anchoredPosition.x, x => t.anchoredPosition = new Vector2(x, t.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOFade(this SpriteRenderer r, float endValue, float duration)
        {
            return DOTween.Float(() => r.color.a, a => r.color = new Color(r.color.r, r.color.g, r.color.b, a), endValue, duration);
        }

        public static Tweener DOFade(this TextMeshProUGUI text, float endValue, float duration)
        {
            return DOTween.Float(() => text.color.a, a => text.color = new Color(text.color.r, text.color.g, text.color.b, a), endValue, duration);
        }
    }
}
