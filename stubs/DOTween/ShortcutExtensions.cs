// Stand-in for DOTween: the shortcut tweens on Transform, RectTransform, Graphic and CanvasGroup.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp) =>
            DOTween.Add(new Tw<T>(target, get, set, end, duration, lerp));

        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(new Vector3(endValue, endValue, endValue), duration);
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, Lerp.V3);
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => Make(t, () => t.position, v => t.position = v, endValue, duration, Lerp.V3);
        public static Tweener DOMoveX(this Transform t, float endValue, float duration) => Make(t, () => t.position.x, v => { var p = t.position; p.x = v; t.position = p; }, endValue, duration, Lerp.F);
        public static Tweener DOMoveY(this Transform t, float endValue, float duration) => Make(t, () => t.position.y, v => { var p = t.position; p.y = v; t.position = p; }, endValue, duration, Lerp.F);
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration) => Make(t, () => t.localPosition, v => t.localPosition = v, endValue, duration, Lerp.V3);
        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration) => Make(t, () => t.localPosition.x, v => { var p = t.localPosition; p.x = v; t.localPosition = p; }, endValue, duration, Lerp.F);
        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) => Make(t, () => t.localPosition.y, v => { var p = t.localPosition; p.y = v; t.localPosition = p; }, endValue, duration, Lerp.F);
        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, false, endValue, duration, mode);
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) => Rotate(t, true, endValue, duration, mode);

        static Tweener Rotate(Transform t, bool local, Vector3 end, float duration, RotateMode mode)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                var q = Quaternion.identity;
                return Make(t, () => { q = local ? t.localRotation : t.rotation; return Vector3.zero; },
                    v => { if (local) t.localRotation = q * Quaternion.Euler(v); else t.rotation = q * Quaternion.Euler(v); }, end, duration, Lerp.V3);
            }
            return Make(t, () => local ? t.localEulerAngles : t.eulerAngles, v => { if (local) t.localEulerAngles = v; else t.eulerAngles = v; },
                end, duration, mode == RotateMode.Fast ? Lerp.Angles : Lerp.V3);
        }

        public static Tweener DOSizeDelta(this RectTransform t, Vector2 endValue, float duration) => Make(t, () => t.sizeDelta, v => t.sizeDelta = v, endValue, duration, Lerp.V2);
        public static Tweener DOColor(this Graphic g, Color endValue, float duration) => Make(g, () => g.color, v => g.color = v, endValue, duration, Lerp.C);
        public static Tweener DOFade(this Graphic g, float endValue, float duration) => Make(g, () => g.color.a, v => { var c = g.color; c.a = v; g.color = c; }, endValue, duration, Lerp.F);
        public static Tweener DOFade(this CanvasGroup g, float endValue, float duration) => Make(g, () => g.alpha, v => g.alpha = v, endValue, duration, Lerp.F);
        /// <summary>
        /// DOTween's DOKill returns the number of tweens it killed; this one returns nothing.
        /// </summary>
        public static void DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}
