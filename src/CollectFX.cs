using DG.Tweening;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows a floating "+n" counter for rapid collections.
/// </summary>
public class CollectFX : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI count;

    private int countIndex;

    private System.IDisposable disposable;
    private Tween tween;

    /// <summary>
    /// Each call raises the count and places the label 0.75 above the local-space origin. The label
    /// floats up 3 units over 1 s and then shrinks over 0.5 s. Only a finished shrink resets the
    /// count. An earlier call kills the tween without completing it, so the count keeps adding up.
    /// </summary>
    public void Play(Vector3 origin)
    {
        countIndex++;
        count.text = $"+{countIndex}";
        var position = transform.InverseTransformPoint(origin);
        position.y += 0.75f;
        count.transform.localPosition = position;
        count.transform.localScale = Vector3.one;
        tween?.Kill();
        tween = count.transform.DOLocalMoveY(3f, 1f).SetEase(Ease.Linear).SetRelative().OnComplete(() =>
        {
            tween = count.transform.DOScale(Vector3.zero, 0.5f).SetEase(Ease.Linear).OnComplete(() => countIndex = 0);
        });
    }
}
