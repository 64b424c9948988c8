/*
 * Reveals the continue button one second after the leaderboard panel is enabled and shows an
 * interstitial when it is clicked. Both subscriptions end when the panel is disabled.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardPanel : MonoBehaviour
{
    [SerializeField]
    private Button continueButton;

    private void OnEnable()
    {
        Observable.Timer(TimeSpan.FromSeconds(1)).TakeUntilDisable(this).Subscribe(l =>
        {
            continueButton.gameObject.SetActive(true);
        }).AddTo(this);
        
        continueButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(a =>
        {
            AdsHandler.Instance.ShowInterstitial();
        }).AddTo(this);
    }
}
