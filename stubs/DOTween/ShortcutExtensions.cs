// Stands in for DOTween's shortcut extensions (ShortcutExtensions and the uGUI ShortcutExtensions46).
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(new Tweener(target, duration, () =>
            {
                float start = target.localPosition.x;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    p.x = Tweener.Value(start, endValue, t, snapping);
                    target.localPosition = p;
                };
            }));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(new Tweener(target, duration, () =>
            {
                float start = target.localPosition.y;
                return t =>
                {
                    Vector3 p = target.localPosition;
                    p.y = Tweener.Value(start, endValue, t, snapping);
                    target.localPosition = p;
                };
            }));
        }
    }

    public static class ShortcutExtensions46
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(new Tweener(target, duration, () =>
            {
                Vector2 start = target.anchoredPosition;
                return t => target.anchoredPosition = new Vector2(
                    Tweener.Value(start.x, endValue.x, t, snapping),
                    Tweener.Value(start.y, endValue.y, t, snapping));
            }));
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(new Tweener(target, duration, () =>
            {
                Vector2 start = target.sizeDelta;
                return t => target.sizeDelta = new Vector2(
                    Tweener.Value(start.x, endValue.x, t, snapping),
                    Tweener.Value(start.y, endValue.y, t, snapping));
            }));
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return TweenRunner.Add(new Tweener(target, duration, () =>
            {
                float start = target.alpha;
                return t => target.alpha = Tweener.Value(start, endValue, t, false);
            }));
        }
    }
}
