// Stand-in for DOTween Pro's DOTweenAnimation (DG.Tweening): a scene component whose fields describe one
// tween, which it makes when the object starts.
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>What a DOTweenAnimation animates.</summary>
    public enum DOTweenAnimationType
    {
        None,
        Move,
        LocalMove,
        Rotate,
        LocalRotate,
        Scale,
        Color,
        Fade
    }

    /// <summary>
    /// One tween described by fields, as a scene or prefab sets them: Move, LocalMove, Rotate, LocalRotate
    /// and Scale use endValueV3 on the target's Transform; Color uses endValueColor and Fade endValueFloat
    /// on its SpriteRenderer. The target is `target` or, when that is empty, this object. The tween is
    /// made in Awake when the component is already set up (animationType is not None: a cloned prefab, or
    /// a component added to an inactive object), otherwise in Start, and on demand by the DO methods.
    /// The id is given to the tween (DOTween.TweensById finds it).
    /// </summary>
    public class DOTweenAnimation : ABSAnimationComponent
    {
        public DOTweenAnimationType animationType = DOTweenAnimationType.None;
        public Component target;
        public float delay;
        public float duration = 1f;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        public string id = "";
        public bool isRelative;
        public bool isFrom;
        public bool autoPlay = true;
        public bool autoKill = true;
        public Vector3 endValueV3;
        public float endValueFloat;
        public Color endValueColor = new Color(1f, 1f, 1f, 1f);

        private bool created;

        private void Awake()
        {
            if (animationType != DOTweenAnimationType.None)
            {
                CreateTween();
            }
        }

        private void Start()
        {
            CreateTween();
        }

        private void OnDestroy()
        {
            if (tween != null && tween.active)
            {
                tween.Kill(false);
            }
        }

        public override void DOPlay()
        {
            CreateTween();
            base.DOPlay();
        }

        public override void DOPlayBackwards()
        {
            CreateTween();
            base.DOPlayBackwards();
        }

        public override void DOPause()
        {
            CreateTween();
            base.DOPause();
        }

        public override void DOTogglePause()
        {
            CreateTween();
            base.DOTogglePause();
        }

        public override void DORewind()
        {
            CreateTween();
            base.DORewind();
        }

        public override void DORestart()
        {
            CreateTween();
            base.DORestart();
        }

        public override void DOKill()
        {
            base.DOKill();
        }

        /// <summary>Makes the tween once, from the fields as they are now.</summary>
        private void CreateTween()
        {
            if (created)
            {
                return;
            }
            created = true;
            Tweener t = MakeTweener();
            if (t == null)
            {
                return;
            }
            if (isFrom)
            {
                t.FromEndValue(isRelative);
            }
            else if (isRelative)
            {
                t.SetRelative();
            }
            t.SetDelay(delay).SetEase(easeType).SetLoops(loops, loopType).SetAutoKill(autoKill);
            if (!string.IsNullOrEmpty(id))
            {
                t.SetId(id);
            }
            if (hasOnComplete && onComplete != null)
            {
                t.OnComplete(onComplete.Invoke);
            }
            if (!autoPlay)
            {
                t.Pause();
            }
            tween = t;
        }

        private Tweener MakeTweener()
        {
            Transform tr = target != null ? target.transform : transform;
            switch (animationType)
            {
                case DOTweenAnimationType.Move:
                    return tr.DOMove(endValueV3, duration);
                case DOTweenAnimationType.LocalMove:
                    return tr.DOLocalMove(endValueV3, duration);
                case DOTweenAnimationType.Rotate:
                    return tr.DORotate(endValueV3, duration);
                case DOTweenAnimationType.LocalRotate:
                    return tr.DOLocalRotate(endValueV3, duration);
                case DOTweenAnimationType.Scale:
                    return tr.DOScale(endValueV3, duration);
                case DOTweenAnimationType.Color:
                case DOTweenAnimationType.Fade:
                    {
                        SpriteRenderer sr = target as SpriteRenderer;
                        if (sr == null)
                        {
                            sr = tr.GetComponent<SpriteRenderer>();
                        }
                        if (sr == null)
                        {
                            Debug.LogWarning("DOTweenAnimation on " + name + ": no SpriteRenderer to tween");
                            return null;
                        }
                        return animationType == DOTweenAnimationType.Color
                            ? sr.DOColor(endValueColor, duration)
                            : sr.DOFade(endValueFloat, duration);
                    }
                default:
                    return null;
            }
        }
    }
}
