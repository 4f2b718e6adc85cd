// A small working replacement for the tweening package (DG.Tweening, DOTween), written from the game's calls.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Linear, OutQuad, InOutQuad, OutCubic, InExpo, OutExpo, InOutExpo, OutBack, InBounce }

    public abstract class Tween
    {
        internal object target;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        /// Completed, killed or dropped: no longer in the running list.
        internal bool done;

        /// Advances by dt; true once finished (the end value then set).
        internal abstract bool Advance(float dt);
        /// Sets the end value at once (a kill with complete).
        internal abstract void Finish();

        public CustomYieldInstruction WaitForCompletion() => new WaitUntil(() => done);

        void Remove()
        {
            done = true;
            DOTween.tweens.Remove(this);
        }

        void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Remove(); Debug.LogException(e); }
        }

        internal void Step(float dt) => Guard(() =>
        {
            if (target is Object o && !o) Remove();
            else if (Advance(dt)) { Remove(); onComplete?.Invoke(); }
        });

        internal void Kill(bool complete) => Guard(() =>
        {
            Remove();
            if (complete) { Finish(); onComplete?.Invoke(); }
        });
    }

    public abstract class Tweener : Tween { }

    sealed class Tweener<T> : Tweener
    {
        readonly DOGetter<T> get;
        readonly DOSetter<T> set;
        readonly Func<T, T, float, T> lerp;
        readonly T end;
        readonly float duration;
        float elapsed;
        bool started;
        T start;

        internal Tweener(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            this.target = target; this.get = get; this.set = set; this.end = end; this.duration = duration; this.lerp = lerp;
        }

        void Begin()
        {
            if (!started) start = get();
            started = true;
        }

        internal override bool Advance(float dt)
        {
            Begin();
            elapsed += dt;
            if (elapsed >= duration - 1e-5f) { set(end); return true; }
            set(lerp(start, end, DOTween.Evaluate(ease, elapsed / duration)));
            return false;
        }

        internal override void Finish()
        {
            Begin();
            set(end);
        }
    }

    /// Joined tweens run on their own; the sequence completes once all of them have completed or been killed.
    public sealed class Sequence : Tween
    {
        readonly List<Tween> joined = new List<Tween>();

        /// <summary>
        /// Here a joined tween stays in the global list and runs by itself; in DOTween, Join hands
        /// the tween over to the sequence, which then plays it.
        /// </summary>
        public Sequence Join(Tween t)
        {
            joined.Add(t);
            return this;
        }

        internal override bool Advance(float dt) => joined.All(t => t.done);
        /// <summary>
        /// Empty here, so killing a sequence with complete leaves its joined tweens where they are,
        /// unlike DOTween, where completing a sequence brings its nested tweens to their end
        /// values.
        /// </summary>
        internal override void Finish() { }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            ShortcutExtensions.Make(null, getter, setter, endValue, duration, ShortcutExtensions.Float);

        public static Sequence Sequence() => Add(new Sequence());

        public static int Kill(object target, bool complete = false)
        {
            Tween[] hit = tweens.Where(t => t.target != null && ReferenceEquals(t.target, target)).ToArray();
            foreach (Tween t in hit) t.Kill(complete);
            return hit.Length;
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            tweens.Add(tween);
            return tween;
        }

        /// Tweens made during a step start in the next one; sequences go last so they see their tweens' state of this step.
        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.OrderBy(t => t is Sequence).ToArray()) if (!t.done) t.Step(dt);
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c1 = 1.70158f;
            return ease switch
            {
                Ease.Linear => t,
                Ease.OutQuad => 1 - (1 - t) * (1 - t),
                Ease.InOutQuad => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t),
                Ease.OutCubic => 1 - (1 - t) * (1 - t) * (1 - t),
                Ease.InExpo => t <= 0 ? 0 : MathF.Pow(2, 10 * t - 10),
                Ease.OutExpo => t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t),
                Ease.InOutExpo => t <= 0 ? 0 : t >= 1 ? 1 : t < 0.5f ? MathF.Pow(2, 20 * t - 10) / 2 : 1 - MathF.Pow(2, 10 - 20 * t) / 2,
                Ease.OutBack => 1 + (c1 + 1) * MathF.Pow(t - 1, 3) + c1 * (t - 1) * (t - 1),
                Ease.InBounce => 1 - OutBounce(1 - t),
                _ => t,
            };
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) return n * (t -= 1.5f / d) * t + 0.75f;
            if (t < 2.5f / d) return n * (t -= 2.25f / d) * t + 0.9375f;
            return n * (t -= 2.625f / d) * t + 0.984375f;
        }
    }

    public static class ShortcutExtensions
    {
        internal static readonly Func<float, float, float, float> Float = (a, b, k) => a + (b - a) * k;
        static readonly Func<Vector3, Vector3, float, Vector3> V3 = (a, b, k) => a + (b - a) * k;
        static readonly Func<Vector2, Vector2, float, Vector2> V2 = (a, b, k) => a + (b - a) * k;

        internal static Tweener Make<T>(object target, DOGetter<T> get, DOSetter<T> set, T end, float duration, Func<T, T, float, T> lerp) =>
            DOTween.Add(new Tweener<T>(target, get, set, end, duration, lerp));

        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            Make(t, () => t.localScale, v => t.localScale = v, end, duration, V3);

        public static Tweener DOScale(this Transform t, float end, float duration) => t.DOScale(Vector3.one * end, duration);

        public static Tweener DOMove(this Transform t, Vector3 end, float duration) =>
            Make(t, () => t.position, v => t.position = v, end, duration, V3);

        public static Tweener DOMoveX(this Transform t, float end, float duration) =>
            Make(t, () => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), end, duration, Float);

        public static Tweener DOMoveZ(this Transform t, float end, float duration) =>
            Make(t, () => t.position.z, v => t.position = new Vector3(t.position.x, t.position.y, v), end, duration, Float);

        /// The shortest turn from the start rotation (an overshooting ease is clamped at the end rotation).
        public static Tweener DORotate(this Transform t, Vector3 endEuler, float duration) =>
            Make(t, () => t.rotation, v => t.rotation = v, Quaternion.Euler(endEuler), duration, Quaternion.Slerp);

        /// Jumps vibrato times a second to an offset of strength (fading to none) roughly opposite the last one, turned by
        /// up to randomness degrees; ends exactly at the start position.
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato, float randomness)
        {
            Vector3 origin = default, dir = Random.insideUnitSphere.normalized;
            int shake = -1;
            return Make(t, () => { origin = t.position; return Vector3.zero; }, v => t.position = origin + v, Vector3.zero, duration,
                (a, b, k) =>
                {
                    int n = (int)(k * duration * vibrato);
                    if (n != shake) { shake = n; dir = Quaternion.AngleAxis(Random.Range(-randomness, randomness), Random.insideUnitSphere) * -dir; }
                    return dir * strength * (1 - k);
                }).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) =>
            Make(t, () => t.anchoredPosition, v => t.anchoredPosition = v, end, duration, V2);

        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration) =>
            Make(t, () => t.anchoredPosition.x, v => t.anchoredPosition = new Vector2(v, t.anchoredPosition.y), end, duration, Float);

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 end, float duration) =>
            Make(t, () => t.sizeDelta, v => t.sizeDelta = v, end, duration, V2);

        public static Tweener DOFade(this Graphic g, float end, float duration) =>
            Make(g, () => g.color.a, a => g.color = new Color(g.color.r, g.color.g, g.color.b, a), end, duration, Float);

        public static Tweener DOFade(this SpriteRenderer s, float end, float duration) =>
            Make(s, () => s.color.a, a => s.color = new Color(s.color.r, s.color.g, s.color.b, a), end, duration, Float);

        public static Tweener DOFillAmount(this Image i, float end, float duration) =>
            Make(i, () => i.fillAmount, v => i.fillAmount = v, end, duration, Float);

        public static Tweener DOIntensity(this Light l, float end, float duration) =>
            Make(l, () => l.intensity, v => l.intensity = v, end, duration, Float);
    }
}

namespace UnityEngine
{
    public static partial class Host
    {
        static partial void StepTweens() => DOTween.Step(Time.deltaTime);
        static partial void ResetTweens() => DOTween.tweens.Clear();
    }
}
