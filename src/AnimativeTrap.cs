/*
 * Starts the first assigned DOTween animation every time this trap component is enabled.
 */
using DG.Tweening;
using UnityEngine;
public class AnimativeTrap : MonoBehaviour
{
    [SerializeField] private DOTweenAnimation firstAnimation;
    [SerializeField] private DOTweenAnimation secondAnimation;
    
    private Tween firstTween;
    
    private void OnEnable()
    {
        firstAnimation.DOPlay();
    }
}
