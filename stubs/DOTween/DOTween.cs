// Stand-in for DOTween (DG.Tweening): the tweens, eases and shortcuts the game uses, advanced once a frame by the Host.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate void DOSetter<T>(T pNewValue);

    public enum Ease
    {
        Unset,
        Linear,
        InOutBack
    }

    public enum RotateMode
    {
        LocalAxisAdd,
        WorldAxisAdd
    }

    public enum LogBehaviour
    {
        Default
    }

    public static class DOTween
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        static DOTween()
        {
            Host.Updating += Update;
            Host.Resetting += tweens.Clear;
        }

        /// <summary>
        /// Empty here, so the three options are ignored and nothing is set up, while DOTween.Init
        /// configures recycling, safe mode and logging and returns a settings object.
        /// </summary>
        public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour)
        {
        }

        /// <summary>
        /// Ignored here, while DOTween sizes its tween and sequence pools to these capacities.
        /// </summary>
        public static void SetTweensCapacity(int tweenersCapacity, int sequencesCapacity)
        {
        }

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Play(null, () => startValue, v => setter(v), endValue, duration);
        }

        private static void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (!tweens.Contains(tween) || !tween.Advance(Time.deltaTime))
                    continue;
                tweens.Remove(tween);
                if (tween.onComplete != null)
                    tween.onComplete();
            }
        }

        /// <summary>
        /// begin runs after the delay, reads the start value and returns the writer of eased t.
        /// </summary>
        internal static Tweener Play(Component target, float duration, Func<Action<float>> begin)
        {
            var tween = new Tweener(target, duration, begin);
            tweens.Add(tween);
            return tween;
        }

        internal static Tweener Play(Component target, Func<float> get, Action<float> set, float endValue, float duration)
        {
            return Play(target, duration, () =>
            {
                float from = get();
                return t => set(t == 1 ? endValue : from + (endValue - from) * t);
            });
        }
    }

    public class Tweener
    {
        internal Component target;
        internal TweenCallback onComplete;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private float delay, elapsed;
        private Ease ease;
        private AnimationCurve curve;

        internal Tweener(Component target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            curve = null;
            return this;
        }

        public Tweener SetEase(AnimationCurve curve)
        {
            this.curve = curve;
            return this;
        }

        public Tweener SetTarget(Component target)
        {
            this.target = target;
            return this;
        }

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        internal bool Advance(float deltaTime)
        {
            elapsed += deltaTime;
            if (elapsed < delay)
                return false;
            if (apply == null)
                apply = begin();
            float t = duration > 0 ? Math.Min((elapsed - delay) / duration, 1) : 1;
            apply(t == 1 ? 1 : curve != null ? curve.Evaluate(t) : Evaluate(t));
            return t == 1;
        }

        private float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutBack:
                    const float s = 1.70158f * 1.525f;
                    t *= 2;
                    if (t < 1)
                        return 0.5f * (t * t * ((s + 1) * t - s));
                    t -= 2;
                    return 0.5f * (t * t * ((s + 1) * t + s) + 2);
                default:
                    return -t * (t - 2);
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Play(target, duration, () =>
            {
                Vector3 from = target.position;
                return t => target.position = Lerp(from, endValue, t);
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return DOTween.Play(target, () => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);
        }

        /// <summary>
        /// Turns by the vector's length in degrees about its direction, on top of the start rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return DOTween.Play(target, duration, () =>
            {
                Quaternion from = target.rotation;
                return t =>
                {
                    // For an endValue with one nonzero axis this matches DOTween's axis-add modes,
                    // but with several axes the single combined turn differs from DOTween, which
                    // treats endValue as euler angles.
                    Quaternion turn = Quaternion.AngleAxis(endValue.magnitude * t, endValue);
                    target.rotation = mode == RotateMode.LocalAxisAdd ? from * turn : turn * from;
                };
            });
        }

        /// <summary>
        /// vibrato half-swings about the start scale, shrinking to nothing; those back past it are scaled by elasticity.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return DOTween.Play(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return t =>
                {
                    float swing = (float)Math.Sin(Math.PI * Math.Max(vibrato, 1) * t);
                    target.localScale = from + punch * ((1 - t) * (swing < 0 ? swing * elasticity : swing));
                };
            });
        }

        /// <summary>
        /// Each of numJumps hops raises y on a parabola peaking at jumpPower.
        /// </summary>
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            return DOTween.Play(target, duration, () =>
            {
                Vector3 from = target.position;
                return t =>
                {
                    float hop = t * Math.Max(numJumps, 1) % 1;
                    target.position = Lerp(from, endValue, t) + Vector3.up * (jumpPower * 4 * hop * (1 - hop));
                };
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength)
        {
            return DOTween.Play(target, duration, () =>
            {
                Vector3 from = target.position;
                // A fresh random offset is drawn every frame and scaled by 1 - t, so the motion
                // depends on frame rate, while DOTween's shake follows a path set by its vibrato
                // and randomness settings.
                return t => target.position = from + (1 - t) * new Vector3(Shake(strength.x), Shake(strength.y), Shake(strength.z));
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Play(target, () => target.anchoredPosition.x, x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return DOTween.Play(target, () => target.anchoredPosition.y, y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return DOTween.Play(target, () => target.color.a, a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);
        }

        /// <summary>
        /// Stops the component's tweens without completing them.
        /// </summary>
        public static int DOKill(this Component target)
        {
            return DOTween.tweens.RemoveAll(tween => tween.target == target);
        }

        private static Vector3 Lerp(Vector3 from, Vector3 to, float t)
        {
            return t == 1 ? to : from + (to - from) * t;
        }

        private static float Shake(float strength)
        {
            return UnityEngine.Random.Range(-strength, strength);
        }
    }
}
