// Stand-in for DOTween: the settings and controls that are chained on tweens.
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = t.delayLeft = delay; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        /// <summary>
        /// updateType is ignored here; DOTween uses it to pick the update loop.
        /// </summary>
        public static T SetUpdate<T>(this T t, UpdateType updateType, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        /// <summary>
        /// isRelative is ignored here; in DOTween, true makes the start value relative to the
        /// current one.
        /// </summary>
        public static Tweener From(this Tweener t, bool isRelative = false) { t.SetFrom(); return t; }
        public static T Play<T>(this T t) where T : Tween { if (!t.killed) t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { if (t != null) t.playing = false; return t; }
        public static void Restart(this Tween t) => t.Restart();
        public static void PlayForward(this Tween t) { t.backwards = false; t.playing = !t.killed; }
        public static void PlayBackwards(this Tween t) { t.backwards = true; t.playing = !t.killed; }
        public static void Kill(this Tween t, bool complete = false) => t?.Kill(complete);
    }
}
