/*
 * Shows ads through an ads SDK: banners follow the level-loaded and game-ended events, and
 * full-screen ads freeze the game via time scale until an SDK callback resumes it.
 */
using System;
using ScriptableObjectArchitecture;
using UniRx;
using UnityEngine;

public class AdsHandler : MonoBehaviour
{
    /// <summary>
    /// Reassigned on each OnEnable, so it holds the last enabled handler.
    /// </summary>
    public static AdsHandler Instance;

    [SerializeField] private GameEvent onLevelLoaded;
    [SerializeField] private GameEvent onGameEnded;

    private void OnEnable()
    {
        Instance = this;
        // AddTo(this) disposes both subscriptions when this component is destroyed.
        onLevelLoaded.Subscribe(unit => ShowBanner()).AddTo(this);
        onGameEnded.Subscribe(unit => HideBanner()).AddTo(this);
    }

    private void Start()
    {
        VoodooChinese.SetInterstitialAdsDisplayConditions(25, 25, 1, -1);
    }

    public void ShowBanner()
    {
        VoodooChinese.ShowBanner(null);
    }

    public void HideBanner()
    {
        VoodooChinese.HideBanner();
    }

    public void ShowInterstitial()
    {
        if (VoodooChinese.IsInterstitialAvailable())
        {
            Time.timeScale = 0;
            // Both callbacks reset time scale to 1, so the game resumes however the ad ends.
            VoodooChinese.ShowInterstitial(() => { Time.timeScale = 1; }, () => { Time.timeScale = 1; }, false, null);
        }
    }

    public void ShowRewardedVideo(Action onComplete)
    {
        // With no video available, onComplete is never called.
        if (VoodooChinese.IsRewardedVideoAvailable())
        {
            Time.timeScale = 0;
            // onComplete runs only when the SDK reports the video watched; time is resumed after the
            // reward is granted.
            VoodooChinese.ShowRewardedVideo(b =>
                {
                    if (b)
                    {
                        onComplete?.Invoke();
                    }
                    Time.timeScale = 1;
                },
                () => { Time.timeScale = 1; }, null);
        }
    }
}
