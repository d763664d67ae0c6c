// Stand-in for DOTween: the DOTween entry points, enums and the hidden runner that steps tweens each frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum Ease { Linear, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InExpo, OutCirc, InBack, OutBack }
    public enum LoopType { Restart, Yoyo }
    /// <summary>
    /// DOTween also has WorldAxisAdd, which this stub lacks.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }
    /// <summary>
    /// DOTween also offers Late, Fixed and Manual updates; here only Normal exists and the runner
    /// steps every tween in Update.
    /// </summary>
    public enum UpdateType { Normal }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenRunner runner;

        public static Sequence Sequence() => Add(new Sequence());
        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration) => Add(new Tw<float>(null, getter, setter, endValue, duration, Lerp.F));
        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration) => Add(new Tw<Vector3>(null, getter, setter, endValue, duration, Lerp.V3));

        /// <summary>
        /// DOTween's Kill also matches tweens by id and returns how many it killed; this stub
        /// matches only the target reference and returns nothing.
        /// </summary>
        public static void Kill(object target, bool complete = false)
        {
            foreach (var t in tweens.ToArray()) if (ReferenceEquals(t.target, target)) t.Kill(complete);
        }

        internal static T Add<T>(T t) where T : Tween
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenRunner>();
            }
            tweens.Add(t);
            return t;
        }
    }

    sealed class DOTweenRunner : MonoBehaviour
    {
        void Update()
        {
            foreach (var t in DOTween.tweens.ToArray())
            {
                if (t.killed) continue;
                if (t.TargetGone) { t.Kill(false); continue; }
                if (!t.playing) continue;
                try { t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime); }
                catch (Exception e) { t.Kill(false); Debug.LogException(e); }
            }
        }
    }

    static class Lerp
    {
        internal static readonly Func<float, float, float, float> F = (a, b, f) => a + (b - a) * f;
        internal static readonly Func<Vector2, Vector2, float, Vector2> V2 = (a, b, f) => a + (b - a) * f;
        internal static readonly Func<Vector3, Vector3, float, Vector3> V3 = (a, b, f) => a + (b - a) * f;
        internal static readonly Func<Color, Color, float, Color> C = (a, b, f) => a * (1 - f) + b * f;
        internal static readonly Func<Vector3, Vector3, float, Vector3> Angles = (a, b, f) => new Vector3(A(a.x, b.x, f), A(a.y, b.y, f), A(a.z, b.z, f));
        static float A(float a, float b, float f)
        {
            float d = (b - a) % 360;
            return a + (d > 180 ? d - 360 : d < -180 ? d + 360 : d) * f;
        }

        internal static float Curve(Ease e, float t)
        {
            switch (e)
            {
                case Ease.OutQuad: return t * (2 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * P(1 - t, 2);
                case Ease.InCubic: return P(t, 3);
                case Ease.OutCubic: return 1 - P(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * P(t, 3) : 1 - 4 * P(1 - t, 3);
                case Ease.InQuart: return P(t, 4);
                case Ease.OutQuart: return 1 - P(1 - t, 4);
                case Ease.InOutQuart: return t < 0.5f ? 8 * P(t, 4) : 1 - 8 * P(1 - t, 4);
                case Ease.InQuint: return P(t, 5);
                case Ease.OutQuint: return 1 - P(1 - t, 5);
                case Ease.InExpo: return t <= 0 ? 0 : P(2, 10 * (t - 1));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - (t - 1) * (t - 1)));
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.OutBack: t -= 1; return 1 + t * t * (2.70158f * t + 1.70158f);
                default: return t;
            }
        }
        static float P(float x, float n) => (float)Math.Pow(x, n);
    }
}
