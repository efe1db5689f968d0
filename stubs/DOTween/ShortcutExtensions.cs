// Stand-in for DOTween's shortcut methods on Unity components. Single-axis tweens change only
// their axis; fades change only the alpha.
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.position.y, 0f), v => target.position = new Vector3(target.position.x, v.x, target.position.z), new Vector3(endValue, 0f), duration);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.localPosition.y, 0f), v => target.localPosition = new Vector3(target.localPosition.x, v.x, target.localPosition.z), new Vector3(endValue, 0f), duration);
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.color.a, 0f), v => target.color = new Color(target.color.r, target.color.g, target.color.b, v.x), new Vector3(endValue, 0f), duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.color.a, 0f), v => target.color = new Color(target.color.r, target.color.g, target.color.b, v.x), new Vector3(endValue, 0f), duration);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, () => new Vector3(target.alpha, 0f), v => target.alpha = v.x, new Vector3(endValue, 0f), duration);
        }

        /// <summary>
        /// Restarts the tweens whose target is this component.
        /// </summary>
        public static int DORestart(this Component target)
        {
            int count = 0;
            foreach (Tweener t in DOTween.tweens)
            {
                if (t.target == target)
                {
                    t.Restart();
                    count++;
                }
            }
            return count;
        }
    }
}
