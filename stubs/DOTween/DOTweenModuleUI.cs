// Stand-in for DOTween's UI module (DG.Tweening.DOTweenModuleUI): DOAnchorPosY on a RectTransform.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>RectTransform shortcuts; each tween's target is the RectTransform.</summary>
    public static class DOTweenModuleUI
    {
        /// <summary>Tweens anchoredPosition.y to endValue (x is left as it is).</summary>
        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return new Vector3Tweener(target,
                () => new Vector3(target.anchoredPosition.x, target.anchoredPosition.y, 0f),
                v => target.anchoredPosition = new Vector2(v.x, v.y),
                new Vector3(0f, endValue, 0f), duration, 2, snapping);
        }
    }
}
