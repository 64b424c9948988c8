// Stand-in for DOTween Pro's DOTweenAnimation (DG.Tweening): a tween set up in the inspector on a component.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Animates its target (its own transform when none is set) as its serialized fields say. It plays at
    /// Start when autoPlay is set, or when DOPlay is called; a tween it has made is not made again.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType
        {
            Move,
            LocalMove,
            Rotate,
            LocalRotate,
            Scale,

            /// <summary>The alpha of the Graphic on the target's object, to endValueFloat.</summary>
            Fade
        }

        public Transform target;
        public AnimationType animationType;
        public Vector3 endValueV3;
        public float endValueFloat;
        public float duration = 1;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isRelative;
        public bool autoPlay = true;
        public UnityEvent onComplete = new UnityEvent();
        public UnityEvent onUpdate = new UnityEvent();

        private Tween tween;

        private void Start()
        {
            if (autoPlay)
            {
                DOPlay();
            }
        }

        private void OnDestroy() => tween.Kill();

        public void DOPlay()
        {
            if (tween != null)
            {
                return;
            }

            tween = Create()
                .SetDelay(delay)
                .SetEase(easeType)
                .SetLoops(loops, loopType)
                .SetRelative(isRelative)
                .OnComplete(() => onComplete?.Invoke());
            tween.onUpdate = () => onUpdate?.Invoke();
        }

        private Tween Create()
        {
            var t = target != null ? target : transform;
            switch (animationType)
            {
                case AnimationType.Move:
                    return t.DOMove(endValueV3, duration);
                case AnimationType.LocalMove:
                    return t.DOLocalMove(endValueV3, duration);
                case AnimationType.Rotate:
                    return t.DORotate(endValueV3, duration);
                case AnimationType.LocalRotate:
                    return t.DOLocalRotate(endValueV3, duration);
                case AnimationType.Scale:
                    return t.DOScale(endValueV3, duration);
                default:
                    var graphic = t.GetComponent<Graphic>();
                    return new VectorTweener(graphic, duration, () => new Vector3(graphic.color.a, 0, 0), v =>
                    {
                        var color = graphic.color;
                        color.a = v.x;
                        graphic.color = color;
                    }, new Vector3(endValueFloat, 0, 0));
            }
        }
    }
}
