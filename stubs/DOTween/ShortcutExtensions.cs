// Stand-in for DOTween's shortcut extensions (plug-in not available here): the DO* calls the game makes.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens on engine objects; each takes its start value when it starts playing.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOTween.Create(target, duration, () =>
            {
                Vector3 from = target.localScale;
                Vector3 to = new Vector3(endValue, endValue, endValue);
                return p => target.localScale = Vector3.Lerp(from, to, p);
            });
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) => DOScaleAxis(target, 0, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) => DOScaleAxis(target, 1, endValue, duration);

        private static Tweener DOScaleAxis(Transform target, int axis, float endValue, float duration)
        {
            return DOTween.Create(target, duration, () =>
            {
                float from = axis == 0 ? target.localScale.x : target.localScale.y;
                return p =>
                {
                    Vector3 s = target.localScale;
                    float v = Mathf.Lerp(from, endValue, p);
                    if (axis == 0) s.x = v; else s.y = v;
                    target.localScale = s;
                };
            });
        }

        /// <summary>
        /// Unlike DOTween's DOMove, this one takes no snapping argument, so positions are never
        /// rounded to whole values; a call that passes snapping will not compile against this stub.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Create(target, duration, () =>
            {
                Vector3 from = target.position;
                return p => target.position = Vector3.Lerp(from, endValue, p);
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.Create(target, duration, () =>
            {
                float from = target.color.a;
                return p =>
                {
                    Color c = target.color;
                    c.a = Mathf.Lerp(from, endValue, p);
                    target.color = c;
                };
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Create(target, duration, () =>
            {
                float from = target.alpha;
                return p => target.alpha = Mathf.Lerp(from, endValue, p);
            });
        }

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return DOTween.Create(target, duration, () =>
            {
                Color from = target.color;
                return p => target.color = Color.Lerp(from, endValue, p);
            });
        }
    }
}
