using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scrolls the arrow texture downward forever by tweening the material's main texture offset.
/// </summary>
public class RampAnimation : MonoBehaviour
{
    [SerializeField]
    private Material arrowMat;

    private Tween arrowTween;

    private void OnEnable()
    {
        // The loop of an earlier enable is killed, so only one tween drives the offset.
        arrowTween?.Kill();
        // Resets the offset first so each enable starts the scroll from zero rather than from
        // wherever a previous loop stopped.
        arrowMat.DOOffset(Vector2.zero, 0);
        arrowTween = this.arrowMat.DOOffset(Vector2.down, 2)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Restart)
            .OnStart(() =>
            {
                arrowMat.DOOffset(Vector2.zero, 0);
            });
    }
}
