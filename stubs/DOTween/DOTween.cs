// Replacement for the DOTween tweening library (DG.Tweening), written from the game's calls: tweens
// that move a value from its start to an end value over time along an ease, with delays, ids,
// loops, OnComplete and unscaled time. They advance once a frame from a persistent GameObject of
// their own, through the engine's public surface only.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    /// <summary>
    /// Only six of DOTween's eases exist in this stub, so any other ease named by the calling code
    /// will not compile.
    /// </summary>
    public enum Ease
    {
        Linear,
        InBack,
        OutBack,
        InCirc,
        InOutQuad,
        OutQuad
    }

    public enum RotateMode
    {
        FastBeyond360
    }

    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T value);

    public class Tween
    {
        internal object id;
        internal Object target;
        internal bool hasTarget;
        internal float duration;
        internal float delay;
        internal float elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled;
        internal int loops = 1;
        internal int loopsDone;
        internal bool started;
        internal TweenCallback onComplete;
        internal Action capture;
        internal Action<float> apply;

        /// <summary>Moves the tween on by dt seconds; false once it has ended.</summary>
        internal bool Advance(float dt)
        {
            elapsed += dt;
            if (elapsed < delay)
            {
                return true;
            }
            if (!started)
            {
                started = true;
                capture();
            }
            float t = duration <= 0f ? 1f : Math.Min(1f, (elapsed - delay) / duration);
            apply(Eased(t));
            if (t < 1f)
            {
                return true;
            }
            loopsDone++;
            if (loops < 0 || loopsDone < loops)
            {
                elapsed = delay;
                return true;
            }
            return false;
        }

        float Eased(float t)
        {
            const float c1 = 1.70158f;
            const float c3 = c1 + 1f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InBack:
                    return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack:
                    return 1f + c3 * (float)Math.Pow(t - 1f, 3) + c1 * (float)Math.Pow(t - 1f, 2);
                case Ease.InCirc:
                    return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : 1f - (float)Math.Pow(-2f * t + 2f, 2) / 2f;
                default:
                    return 1f - (1f - t) * (1f - t);
            }
        }
    }

    public class Tweener : Tween
    {
    }

    /// <summary>The persistent object whose Update advances every tween once a frame.</summary>
    public class DOTweenRunner : MonoBehaviour
    {
        internal List<Tween> tweens = new List<Tween>();

        void Update()
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (!tweens.Contains(tween))
                {
                    continue;
                }
                if (tween.hasTarget && tween.target == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                if (!tween.Advance(tween.unscaled ? Time.unscaledDeltaTime : Time.deltaTime))
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        static DOTweenRunner runner;

        internal static Tweener Add<T>(Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp)
        {
            T start = default(T);
            Tweener tween = new Tweener
            {
                target = target,
                hasTarget = !ReferenceEquals(target, null),
                duration = duration
            };
            tween.capture = () => start = getter();
            tween.apply = t => setter(lerp(start, end, t));
            if (runner == null)
            {
                GameObject host = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(host);
                runner = host.AddComponent<DOTweenRunner>();
            }
            runner.tweens.Add(tween);
            return tween;
        }

        internal static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Add(null, () => getter(), v => setter(v), endValue, duration, Lerp);
        }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Add(null, () => getter(), v => setter(v), endValue, duration, (a, b, t) => (int)Math.Round(Lerp(a, b, t)));
        }

        /// <summary>Drops the tweens with this id without completing them.</summary>
        public static int Kill(object id)
        {
            return runner == null ? 0 : runner.tweens.RemoveAll(t => Equals(t.id, id));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T tween, object id) where T : Tween
        {
            tween.id = id;
            return tween;
        }

        public static T SetDelay<T>(this T tween, float delay) where T : Tween
        {
            tween.delay = delay;
            return tween;
        }

        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        /// <summary>True: the tween runs on unscaled time.</summary>
        public static T SetUpdate<T>(this T tween, bool isIndependentUpdate) where T : Tween
        {
            tween.unscaled = isIndependentUpdate;
            return tween;
        }

        /// <summary>-1 repeats for ever, each loop again from the start value.</summary>
        public static T SetLoops<T>(this T tween, int loops) where T : Tween
        {
            tween.loops = loops;
            return tween;
        }

        /// <summary>A later OnComplete replaces an earlier one.</summary>
        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(DOTween.Lerp(a.x, b.x, t), DOTween.Lerp(a.y, b.y, t), DOTween.Lerp(a.z, b.z, t));
        }

        static Color Lerp(Color a, Color b, float t)
        {
            return new Color(DOTween.Lerp(a.r, b.r, t), DOTween.Lerp(a.g, b.g, t), DOTween.Lerp(a.b, b.b, t), DOTween.Lerp(a.a, b.a, t));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.alpha, v => target.alpha = v, endValue, duration, DOTween.Lerp);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.color.a, v => target.color = new Color(target.color.r, target.color.g, target.color.b, v), endValue, duration, DOTween.Lerp);
        }

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.volume, v => target.volume = v, endValue, duration, DOTween.Lerp);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return DOTween.Add(target, () => target.color, v => target.color = v, endValue, duration, Lerp);
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Add(target, () => target.color, v => target.color = v, endValue, duration, Lerp);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.fillAmount, v => target.fillAmount = v, endValue, duration, DOTween.Lerp);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
        }

        /// <summary>Swings away from the start by punch and back, vibrato times, ending where it began.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            // elasticity is ignored in this stub, whereas in DOTween it sets how far, from 0 to 1,
            // the scale swings past the start, opposite the punch, on the way back. Here the
            // offset is a sine damped linearly: with vibrato 2 at t = 0.25 it is punch × sin(π/2)
            // × 0.75 = 0.75 × punch.
            Tweener tween = DOTween.Add(target, () => target.localScale, v => target.localScale = v, punch, duration,
                (start, p, t) => start + p * ((float)Math.Sin(t * Math.PI * Math.Max(1, vibrato)) * (1f - t)));
            return tween.SetEase(Ease.Linear);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Add(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            // snapping is ignored in this stub; in DOTween, true rounds the tweened values to
            // whole numbers.
            return DOTween.Add(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration, DOTween.Lerp);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return DOTween.Add(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return DOTween.Add<Vector3>(target, () => (Vector3)target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Lerp);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.anchoredPosition.x, v => target.anchoredPosition = new Vector2(v, target.anchoredPosition.y), endValue, duration, DOTween.Lerp);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.orthographicSize, v => target.orthographicSize = v, endValue, duration, DOTween.Lerp);
        }

        public static Tweener DOTime(this TrailRenderer target, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.time, v => target.time = v, endValue, duration, DOTween.Lerp);
        }

        public static Tweener DOSetFloat(this AudioMixer target, string floatName, float endValue, float duration)
        {
            return DOTween.Add(target, () => target.GetFloat(floatName, out float value) ? value : 0f, v => target.SetFloat(floatName, v), endValue, duration, DOTween.Lerp);
        }
    }
}
