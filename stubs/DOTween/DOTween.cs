// Stand-in for DOTween (DG.Tweening): tweens, shortcuts, eases, loops, sequences and callbacks,
// driven by the stand-in engine's simulated clock (EngineLoop.OnUpdate, Time.deltaTime).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// DOTween defines many more eases, such as the In, Out and InOut forms of Sine, Quad, Cubic,
    /// Elastic and Bounce; this stub has only these five.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutSine, InBack, OutBack }

    public enum LoopType { Restart, Yoyo }

    public abstract class Tween
    {
        // Absorbs float rounding of the summed frame times, so a step ends on the frame its time is reached.
        internal const float Epsilon = 0.0001f;
        internal UnityEngine.Object target;
        internal float delay, duration;
        internal double time;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onUpdate, onComplete;
        internal bool killed, completed;
        bool _begun;

        internal float FullDuration { get { return delay + duration * loops; } }

        internal abstract void Begin();

        internal abstract void Apply(float position);

        // Moves the tween to t seconds after its start (delay included).
        internal void Goto(float t)
        {
            if ((object)target != null && target == null)
                killed = true;
            if (killed || completed || t < delay - Epsilon)
                return;
            if (!_begun)
            {
                _begun = true;
                Begin();
            }
            float local = Math.Max(0f, t - delay);
            bool done = loops >= 0 && local >= duration * loops - Epsilon;
            int loop = 0;
            float position = duration;
            if (done)
                loop = loops - 1;
            else if (duration > 0f)
            {
                loop = (int)(local / duration);
                position = local - loop * duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
                position = duration - position;
            Apply(position);
            onUpdate?.Invoke();
            if (done)
            {
                completed = true;
                onComplete?.Invoke();
            }
        }

        internal float Evaluate(float position)
        {
            float x = duration > 0f ? position / duration : 1f;
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return x;
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * x) - 1f);
                case Ease.InBack: return x * x * ((s + 1f) * x - s);
                case Ease.OutBack: x -= 1f; return x * x * ((s + 1f) * x + s) + 1f;
                default: return 1f - (1f - x) * (1f - x);
            }
        }
    }

    public abstract class Tweener : Tween
    {
        internal abstract void MakeFrom();
    }

    internal sealed class TweenerCore<T> : Tweener
    {
        readonly Func<T> _getter;
        readonly Action<T> _setter;
        readonly Func<T, T, float, T> _lerp;
        T _start, _end;

        internal TweenerCore(Func<T> getter, Action<T> setter, T endValue, Func<T, T, float, T> lerp)
        {
            _getter = getter;
            _setter = setter;
            _end = endValue;
            _lerp = lerp;
        }

        internal override void Begin()
        {
            _start = _getter();
        }

        internal override void Apply(float position)
        {
            _setter(_lerp(_start, _end, Evaluate(position)));
        }

        // From(): the target jumps to the given value and tweens back to its current one.
        internal override void MakeFrom()
        {
            T current = _getter();
            _setter(_end);
            _end = current;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> _items = new List<(float, Tween)>();
        float _lastStart;

        internal Sequence()
        {
        }

        public Sequence Append(Tween t)
        {
            _lastStart = duration;
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(_lastStart, t);
        }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            return Insert(duration, new Sequence { onComplete = callback });
        }

        Sequence Insert(float at, Tween t)
        {
            DOTween.Tweens.Remove(t);
            _items.Add((at, t));
            duration = Math.Max(duration, at + t.FullDuration);
            return this;
        }

        internal override void Begin()
        {
        }

        internal override void Apply(float position)
        {
            foreach (var item in _items)
                if (position >= item.at - Epsilon)
                    item.tween.Goto(position - item.at);
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();

        static DOTween()
        {
            EngineLoop.OnUpdate += Update;
            EngineLoop.OnReset += Tweens.Clear;
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            return Make(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Tweens.Add(sequence);
            return sequence;
        }

        internal static Tweener Make<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
        {
            var tween = new TweenerCore<T>(getter, setter, endValue, lerp) { target = target, duration = duration };
            Tweens.Add(tween);
            return tween;
        }

        internal static void Kill(UnityEngine.Object target, bool complete)
        {
            foreach (Tween t in Tweens.ToArray())
            {
                if ((object)t.target != (object)target || t.killed)
                    continue;
                if (complete && t.loops >= 0)
                    t.Goto(t.FullDuration);
                t.killed = true;
            }
        }

        static void Update()
        {
            foreach (Tween t in Tweens.ToArray())
            {
                if (t.killed)
                    continue;
                // Every tween here advances by the scaled Time.deltaTime of the simulated frame.
                // The stub has no SetUpdate, so DOTween's options for unscaled or fixed-time
                // updates are not available.
                t.time += Time.deltaTime;
                try
                {
                    t.Goto((float)t.time);
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            Tweens.RemoveAll(t => t.killed || t.completed);
        }
    }

    public static class TweenExtensions
    {
        // Like DOTween, killing a null tween (one never started) does nothing.
        public static void Kill(this Tween t)
        {
            if (t != null)
                t.killed = true;
        }
    }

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

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Tweener From(this Tweener t)
        {
            t.MakeFrom();
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static float Lerp(float a, float b, float t) { return a + (b - a) * t; }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, Lerp);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Make(target, () => target.color, c => target.color = c, endValue, duration,
                (a, b, t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)));
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.fillAmount, f => target.fillAmount = f, endValue, duration, Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale, s => target.localScale = s, endValue, duration, (a, b, t) => a + (b - a) * t);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.localScale.y, y => { Vector3 s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.x, x => { Vector2 p = target.anchoredPosition; p.x = x; target.anchoredPosition = p; }, endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Make(target, () => target.anchoredPosition.y, y => { Vector2 p = target.anchoredPosition; p.y = y; target.anchoredPosition = p; }, endValue, duration, Lerp);
        }

        /// <summary>
        /// In DOTween, DOKill returns the number of tweens it killed; here it returns nothing.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false)
        {
            DOTween.Kill(target, complete);
        }
    }
}
