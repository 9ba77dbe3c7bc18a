// A small working replacement for the DOTween tween library: the members that src/ calls, written
// from their use there. A tween starts when it is made, takes its start value on its first update
// and advances once a frame from the engine stand-in's loop (Engine.Frame).
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>OutQuad is the default for tweens that set none.</summary>
    public enum Ease { OutQuad, InQuad, InBack, OutSine }

    public class Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, complete;
        internal Action onComplete;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float elapsed;

        /// <param name="begin">Reads the start value and gives what sets the value along the way.</param>
        internal Tween(float duration, Func<Action<float>> begin)
        {
            this.duration = duration;
            this.begin = begin;
        }

        /// <summary>Advances by this frame's time; on reaching the end, completes and calls OnComplete.</summary>
        internal bool Step(float scaled, float real)
        {
            if (Advance(scaled, real))
            {
                complete = true;
                onComplete?.Invoke();
            }
            return complete;
        }

        internal virtual bool Advance(float scaled, float real)
        {
            apply ??= begin();
            elapsed += unscaled ? real : scaled;
            float t = duration > 0f ? Math.Min(elapsed / duration, 1f) : 1f;
            apply(ease switch
            {
                Ease.InQuad => t * t,
                Ease.InBack => t * t * (2.70158f * t - 1.70158f),
                Ease.OutSine => MathF.Sin(t * MathF.PI / 2f),
                _ => t * (2f - t),
            });
            return t >= 1f;
        }
    }

    /// <summary>Completes once every tween joined to it has.</summary>
    public sealed class Sequence : Tween
    {
        readonly List<Tween> joined = new List<Tween>();

        internal Sequence() : base(0f, null) { }

        public Sequence Join(Tween t)
        {
            DOTween.active.Remove(t);
            joined.Add(t);
            return this;
        }

        internal override bool Advance(float scaled, float real)
        {
            joined.RemoveAll(t => t.Step(scaled, real));
            return joined.Count == 0;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();

        public static Sequence Sequence() => Play(new Sequence());

        internal static T Play<T>(T t) where T : Tween
        {
            active.Add(t);
            return t;
        }

        internal static void Advance(float scaled, float real)
        {
            foreach (Tween t in active.ToArray())
            {
                if (t.Step(scaled, real)) active.Remove(t);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        /// <summary>true: runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        /// <summary>For a coroutine to yield: waits until the tween completes.</summary>
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new Completion(t);

        sealed class Completion : CustomYieldInstruction
        {
            readonly Tween tween;
            public Completion(Tween t) { tween = t; }
            public override bool keepWaiting => !tween.complete;
        }
    }

    public static class ShortcutExtensions
    {
        static Tween To(float duration, Func<Action<float>> begin) => DOTween.Play(new Tween(duration, begin));

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) => To(duration, () =>
        {
            Vector3 from = target.position;
            return k => target.position = Vector3.LerpUnclamped(from, endValue, k);
        });

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) => To(duration, () =>
        {
            Vector3 from = target.localScale;
            return k => target.localScale = Vector3.LerpUnclamped(from, endValue, k);
        });

        public static Tween DOScale(this Transform target, float endValue, float duration) => target.DOScale(Vector3.one * endValue, duration);

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration) => To(duration, () =>
        {
            float from = target.alpha;
            return k => target.alpha = from + (endValue - from) * k;
        });

        public static Tween DOFade(this TMP_Text target, float endValue, float duration) => To(duration, () =>
        {
            float from = target.alpha;
            return k => target.alpha = from + (endValue - from) * k;
        });
    }
}
