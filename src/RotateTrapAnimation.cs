/*
 * Once Play is called, spins the object around its local y axis forever. It adds 170 degrees every
 * duration seconds, stepped in the fixed update.
 */
using DG.Tweening;
using UnityEngine;

public class RotateTrapAnimation : MonoBehaviour
{
    [SerializeField]
    private float duration = 3f;

    public void Play()
    {
        transform.DOLocalRotate(Vector3.up * 170f, duration)
            .SetUpdate(UpdateType.Fixed)
            .SetEase(Ease.Linear)
            .SetLoops(-1, LoopType.Incremental);
    }
}
