// Stand-in for DOTween's shortcut extensions (DOFade, DOScale, DOMove, ...) on Unity and 2D Toolkit objects.
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener To(Object target, float duration, Func<Action<float>> start)
        {
            var t = new Tweener(target, duration, start);
            DOTween.Add(t);
            return t;
        }

        // Unclamped, so the Back eases may overshoot.
        static float L(float a, float b, float p) => a + (b - a) * p;
        static Vector3 L(Vector3 a, Vector3 b, float p) => a + (b - a) * p;
        static Color Fade(Color c, float a) => new Color(c.r, c.g, c.b, a);

        public static Tweener DOFade(this Image img, float to, float duration) =>
            To(img, duration, () => { var a = img.color.a; return p => img.color = Fade(img.color, L(a, to, p)); });

        public static Tweener DOFade(this tk2dBaseSprite spr, float to, float duration) =>
            To(spr, duration, () => { var a = spr.color.a; return p => spr.color = Fade(spr.color, L(a, to, p)); });

        public static Tweener DOScale(this tk2dBaseSprite spr, Vector3 to, float duration) =>
            To(spr, duration, () => { var a = spr.scale; return p => spr.scale = L(a, to, p); });

        public static Tweener DOAnchorPos(this RectTransform rt, Vector2 to, float duration) =>
            To(rt, duration, () => { Vector2 a = rt.anchoredPosition; return p => rt.anchoredPosition = new Vector2(L(a.x, to.x, p), L(a.y, to.y, p)); });

        public static Tweener DOAnchorPosX(this RectTransform rt, float to, float duration) =>
            To(rt, duration, () => { var a = rt.anchoredPosition.x; return p => rt.anchoredPosition = new Vector2(L(a, to, p), rt.anchoredPosition.y); });

        public static Tweener DOScale(this Transform t, Vector3 to, float duration) =>
            To(t, duration, () => { var a = t.localScale; return p => t.localScale = L(a, to, p); });

        public static Tweener DOScale(this Transform t, float to, float duration) => t.DOScale(new Vector3(to, to, to), duration);

        public static Tweener DOMove(this Transform t, Vector3 to, float duration) =>
            To(t, duration, () => { var a = t.position; return p => t.position = L(a, to, p); });

        /// <summary>Fast: each angle turns the shorter way round to its target.</summary>
        public static Tweener DORotate(this Transform t, Vector3 to, float duration, RotateMode mode) =>
            To(t, duration, () =>
            {
                var a = t.eulerAngles;
                // RotateMode is ignored in this stub, so every mode turns the shorter way.
                // DOTween's FastBeyond360 and add modes can turn further.
                var d = new Vector3(Turn(a.x, to.x), Turn(a.y, to.y), Turn(a.z, to.z));
                return p => t.eulerAngles = a + d * p;
            });

        static float Turn(float from, float to) => ((to - from) % 360 + 540) % 360 - 180;

        public static Tweener DOLocalMoveX(this Transform t, float to, float duration, bool snapping = false) =>
            To(t, duration, () =>
            {
                var a = t.localPosition.x;
                return p =>
                {
                    var v = t.localPosition;
                    v.x = snapping ? Mathf.Round(L(a, to, p)) : L(a, to, p);
                    t.localPosition = v;
                };
            });

        public static Tweener DOLocalMoveY(this Transform t, float to, float duration) =>
            To(t, duration, () =>
            {
                var a = t.localPosition.y;
                return p => { var v = t.localPosition; v.y = L(a, to, p); t.localPosition = v; };
            });
    }
}
