// Stand-in for DOTween's sprite module (DG.Tweening.DOTweenModuleSprite): DOFade and DOColor on a SpriteRenderer.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>SpriteRenderer shortcuts; each tween's target is the SpriteRenderer.</summary>
    public static class DOTweenModuleSprite
    {
        /// <summary>Fades the colour's alpha to endValue (the other channels are left as they are).</summary>
        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return new ColorTweener(target, () => target.color, c => target.color = c, new Color(0f, 0f, 0f, endValue),
                duration, true);
        }

        /// <summary>Tweens the whole colour, alpha included, to endValue.</summary>
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return new ColorTweener(target, () => target.color, c => target.color = c, endValue, duration, false);
        }
    }
}
