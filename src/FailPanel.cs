/*
 * Drives the level-failed panel. Restart shows an interstitial, and the restart button is revealed
 * two seconds after each enable. Skip level tracks an event and shows a rewarded video whose
 * completion invokes onRewardComplete.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class FailPanel : MonoBehaviour
{
    [SerializeField]
    private Button skipLevelButton;

    [SerializeField]
    private Button restartButton;

    [SerializeField]
    private UnityEvent onRewardComplete;
    
    private void OnEnable()
    {
        restartButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(unit =>
        {
            AdsHandler.Instance.ShowInterstitial();
        }).AddTo(this);

        // TakeUntilDisable cuts the timer, so if the panel closes within two seconds, this enable
        // does not reveal the restart button.
        Observable.Timer(TimeSpan.FromSeconds(2)).TakeUntilDisable(this).Subscribe(l =>
        {
            restartButton.gameObject.SetActive(true);
        }).AddTo(this);

        skipLevelButton.OnClickAsObservable().TakeUntilDisable(this).Subscribe(unit =>
        {
            VoodooChinese.TrackCustomEvent("SkipLevelRV");

            AdsHandler.Instance.ShowRewardedVideo(OnRewardedComplete);
        }).AddTo(this);
    }

    private void OnRewardedComplete()
    {
        onRewardComplete.Invoke();
    }
}
