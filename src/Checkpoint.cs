/*
 * Raises a flag once, on the first Battery-tagged trigger enter. It shows an interstitial when the
 * stored virtualLevel is above zero, plays the flag animation and confetti, and fires a heavy
 * haptic and the coin sound.
 */
using DG.Tweening;
using GameAssets.Scripts;
using UnityEngine;
using UnityEngine.Serialization;

public class Checkpoint : MonoBehaviour
{
    [SerializeField] private DOTweenAnimation flagAnimation;
    [SerializeField] private GameObject confetti;

    private bool isRaised;

    private void OnTriggerEnter(Collider other)
    {
        // The flag blocks later batteries, so the effects and the ad happen once per checkpoint.
        if (isRaised)
            return;

        if (other.CompareTag("Battery"))
        {
            isRaised = true;
            if (PlayerPrefs.GetInt("virtualLevel", 0) > 0)
                AdsHandler.Instance.ShowInterstitial();
            
            flagAnimation.DOPlay();
            confetti.SetActive(true);
            HapticController.Instance.HeavyImpact();
            AudioManager.Instance.PlayCoinClip();
        }
    }
}
