// Stand-in for the DOTween plug-in (DG.Tweening): the tweens the scripts start really run over the
// frames, driven by the Update of a hidden object, and fire their callbacks when their time is up.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum LoopType { Restart, Yoyo }
    public enum Ease { Linear, InOutSine, OutQuad, OutBack }
    public enum PathType { CatmullRom }
    public enum PathMode { Full3D }

    public class Tween
    {
        internal object target;
        internal float duration, delay, elapsed, waited;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, speedBased, started, killed;
        internal Action begin = () => { };
        internal Action<float> apply = p => { };
        internal Func<float> length;
        internal TweenCallback onStart, onStepComplete, onComplete;

        internal Tween() { DOTweenComponent.Add(this); }

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) { apply(1); killed = true; onComplete?.Invoke(); }
            killed = true;
        }

        public bool IsPlaying() { return !killed; }

        internal void Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) { killed = true; return; }
            if (!started)
            {
                waited += dt;
                if (waited < delay) return;
                dt = waited - delay;
                started = true;
                begin();
                // Only DOPath sets length, so speed-based timing works just for paths here,
                // whereas in DOTween SetSpeedBased turns the duration into units per second for
                // the other shortcut tweens too.
                if (speedBased && length != null) duration = duration > 0 ? length() / duration : 0;
                onStart?.Invoke();
                if (killed) return;
            }
            elapsed += dt;
            while (!killed)
            {
                if (elapsed < duration) { apply(Position(elapsed / duration)); return; }
                apply(Position(1));
                loopsDone++;
                onStepComplete?.Invoke();
                if (loops >= 0 && loopsDone >= loops)
                {
                    killed = true;
                    onComplete?.Invoke();
                    return;
                }
                elapsed = duration > 0 ? elapsed - duration : 0;
                if (duration <= 0) return;
            }
        }

        float Position(float t)
        {
            bool back = loopType == LoopType.Yoyo && loopsDone % 2 == 1;
            float e = Eased(back ? 1 - t : t);
            return e;
        }

        float Eased(float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InOutSine: return -((float)Math.Cos(Math.PI * t) - 1) / 2;
                case Ease.OutBack:
                    const float c1 = 1.70158f, c3 = c1 + 1;
                    return 1 + c3 * (float)Math.Pow(t - 1, 3) + c1 * (float)Math.Pow(t - 1, 2);
                default: return 1 - (1 - t) * (1 - t);
            }
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetSpeedBased<T>(this T t) where T : Tween { t.speedBased = true; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween { t.onStepComplete = action; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener { duration = duration, apply = p => onVirtualUpdate(from + (to - from) * p) };
        }

        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = new Tween { duration = delay, unscaled = ignoreTimeScale, ease = Ease.Linear };
            t.onStepComplete = callback;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener Make(object target, float duration, Action begin, Action<float> apply)
        {
            return new Tweener { target = target, duration = duration, begin = begin, apply = apply };
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return Make(t, duration, () => from = t.position, p => t.position = Vector3.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero;
            return Make(t, duration, () => from = t.localPosition, p => t.localPosition = Vector3.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOScale(this Transform t, float endValue, float duration)
        {
            Vector3 from = Vector3.zero, to = Vector3.one * endValue;
            return Make(t, duration, () => from = t.localScale, p => t.localScale = Vector3.LerpUnclamped(from, to, p));
        }

        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato, float randomness, bool fadeOut)
        {
            Vector3 from = Vector3.zero;
            return Make(t, duration, () => from = t.localScale, p =>
            {
                // The randomness argument is ignored here: all three axes get the same sine
                // offset, shrinking toward the end when fadeOut is set, whereas DOTween shakes
                // each axis by random amounts.
                float k = p >= 1 ? 0 : strength * (fadeOut ? 1 - p : 1) * (float)Math.Sin(p * vibrato * Math.PI) * 0.5f;
                t.localScale = from + Vector3.one * k;
            });
        }

        /// <summary>
        /// pathType and pathMode are ignored here: the object moves along straight segments at an
        /// even speed, whereas DOTween's CatmullRom path is a smooth curve through the points.
        /// </summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            var points = new List<Vector3>();
            float total = 0;
            var tw = Make(t, duration, () =>
            {
                points = new[] { t.position }.Concat(path).ToList();
                total = 0;
                for (int i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
            }, p =>
            {
                float d = p * total;
                for (int i = 1; i < points.Count; i++)
                {
                    float seg = Vector3.Distance(points[i - 1], points[i]);
                    if (d <= seg || i == points.Count - 1)
                    {
                        t.position = Vector3.LerpUnclamped(points[i - 1], points[i], seg > 0 ? Math.Min(1, d / seg) : 1);
                        return;
                    }
                    d -= seg;
                }
            });
            tw.length = () => total;
            return tw;
        }

        public static Tweener DOColor(this Graphic g, Color endValue, float duration)
        {
            Color from = g.color;
            return Make(g, duration, () => from = g.color, p => g.color = Color.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOColor(this SpriteRenderer r, Color endValue, float duration)
        {
            Color from = r.color;
            return Make(r, duration, () => from = r.color, p => r.color = Color.LerpUnclamped(from, endValue, p));
        }

        public static Tweener DOFillAmount(this Image img, float endValue, float duration)
        {
            float from = 0;
            return Make(img, duration, () => from = img.fillAmount, p => img.fillAmount = from + (endValue - from) * p);
        }

        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration)
        {
            float from = 0;
            return Make(g, duration, () => from = g.alpha, p => g.alpha = from + (endValue - from) * p);
        }

        public static int DOKill(this Component target, bool complete = false) { return DOTweenComponent.KillTarget(target, complete); }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>The hidden object whose Update runs every tween.</summary>
    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.Where(t => ReferenceEquals(t.target, target) && !t.killed).ToList()) { t.Kill(complete); n++; }
            return n;
        }

        void Update()
        {
            foreach (var t in tweens.ToList())
            {
                if (t.killed) continue;
                try { t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { t.killed = true; Console.WriteLine("error: " + e.GetType().Name + ": " + e.Message); Console.Error.WriteLine(e); }
            }
            tweens.RemoveAll(t => t.killed);
        }
    }
}
