/*
 * A static facade that routes the game lifecycle, custom analytics events, ad display and Adjust
 * tag tracking to AnalysisManager, AdsManager, the privacy popup and the Adjust SDK. The
 * OnGameStarted and OnGameFinished overloads only build a parameter object and delegate to the
 * single-argument versions, which do the forwarding. Adjust tags can be marked as sent in
 * PlayerPrefs under the ADJUST_TAG_ prefix, which TrackTag and HasTagUpload share.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.adjust.sdk;
using Voodoo.Chinese.Internal.Analysis;
using Voodoo.Chinese.Internal.Ads;


public static class VoodooChinese
{
    public enum AnalyticsProvider
    {
        VoodooAnalytics,
        GameAnalytics,
        Mixpanel,
		FirebaseAnalytics,
        Adjust
    }

    /// <summary>
    /// Starts the level in AnalysisManager by its level string; from the parameterless overload
    /// that string is empty.
    /// </summary>
    public static void OnGameStarted(GameStartedParameters parameters)

    {
        AnalysisManager.Instance.OnStartLevel(parameters.level);
    }
    
    public static void OnGameFinished(GameFinishedParameters parameters)
    {
        // Only finishes with status true reach OnPassLevel; losses go straight to the ad counter.
        if (parameters.status)
        {
            // Any exception from parsing or from OnPassLevel is swallowed, so the ad step below
            // still runs.
            try
            {
                if (!string.IsNullOrEmpty(parameters.level))
                {
                    int level;
                    // Stripping the prefix turns "Level12" into 12; if parsing fails, level stays
                    // 0 and 0 is still reported.
                    Int32.TryParse(parameters.level.Replace("Level", ""), out level);

                    AnalysisManager.Instance.OnPassLevel(level);
                }
            }
            catch (Exception)
            {
            }
        }

        // Runs for every finish, whether won or lost.
        AdsManager.OnGamePlayed();
    }

    public static void OnGameStarted()
    {
        OnGameStarted(new GameStartedParameters());
    }

    public static void OnGameStarted(string levelNumber, Dictionary<string, object> eventProperties = null, Dictionary<string, object> eventContextProperties = null)
    {
		OnGameStarted(new GameStartedParameters()
		{
			level = levelNumber,

			eventProperties = eventProperties,
			eventContextProperties = eventContextProperties
		});
    }
    

    public static void OnGameFinished(float score)
    {
        // Always reports a completed level with the given score.
        OnGameFinished(new GameFinishedParameters() {status = true, score = score});
    }

    public static void OnGameFinished(bool levelComplete, float score, Dictionary<string, object> eventProperties = null, Dictionary<string, object> eventContextProperties = null)
    {
        OnGameFinished(new GameFinishedParameters()
        {
            status = levelComplete, 
            score = score,

            eventProperties = eventProperties,
            eventContextProperties = eventContextProperties
        });
    }

    public static void OnGameFinished(bool levelComplete, float score, string levelNumber, Dictionary<string, object> eventProperties = null, Dictionary<string, object> eventContextProperties = null)
    {
        OnGameFinished(new GameFinishedParameters()
        {
            status = levelComplete,
            score = score, 
            level = levelNumber,

            eventProperties = eventProperties,
            eventContextProperties = eventContextProperties
        });
    }
    

    public static void TrackCustomEvent(string eventName, Dictionary<string, object> eventProperties = null, string type = null,  List<AnalyticsProvider> analyticsProviders = null, Dictionary<string, object> eventContextProperties = null)
	{
        AnalysisManager.Instance.TrackCustomEvent(eventName, eventProperties);
    }
    
    //Ads

    public static void ShowBanner(Action<float> onBannerDisplayed = null)
    {
        AdsManager.reshowBannerAd();
    }

    public static void HideBanner()
    {
        AdsManager.hideBannerAd();
    }

    public static void ShowInterstitial(Action onComplete = null, Action onFailed = null, bool ignoreConditions = false, string interstitialType = null)
    {
        AdsManager.showInterstitialAd(onComplete, onFailed, ignoreConditions, interstitialType);
    }

    public static bool IsRewardedVideoAvailable()
    {
        return AdsManager.IsRewardedVideoAvailable();
    }

    public static bool IsInterstitialAvailable()
    {
        return AdsManager.IsInterstitialAvailable();
    }

    public static void ShowRewardedVideo(Action<bool> onComplete, Action onFailed = null, string rewardedType = null)
    {
        AdsManager.showVideo(onComplete, onFailed, rewardedType);
    }

    /// <summary>
    /// The default of -1 for the rewarded-to-interstitial delay is passed through unchanged for
    /// AdsManager to interpret.
    /// </summary>
    public static void SetInterstitialAdsDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd, int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds, int delayInSecondsBetweenRewardedVideoAndInterstitial = -1)
    {
        AdsManager.SetInterstitialAdsDisplayConditions(delayInSecondsBeforeFirstInterstitialAd, delayInSecondsBetweenInterstitialAds, maxGamesBetweenInterstitialAds, delayInSecondsBetweenRewardedVideoAndInterstitial);
    }

    public static void ShowGDPRSettings(Action onSettingsClosed = null)
    {
        Voodoo.Chinese.Internal.PopupRoot.Instance.ShowPrivacySettings(onSettingsClosed);
    }
    
    //Adjust
    public static bool In24Hours
    {
        // True while less than one day has passed since PlayerActiveDate; for example, 20 hours
        // gives about 0.83 days.
        get { return (DateTime.Now - AnalysisManager.Instance.PlayerActiveDate).TotalDays < 1; }
    }

    public static bool HasTagUpload(string tag)
    {
        // A key exists only after a TrackTag call with once set.
        return PlayerPrefs.HasKey("ADJUST_TAG_" + tag);
    }

    public static void TrackTag(string tag, bool once = false)
    {
        // This is the same key that HasTagUpload checks.
        string existKey = "ADJUST_TAG_" + tag;

        // With once set, a tag already recorded is not sent again; without once, the event is sent
        // on every call and no key is written.
        if (once && PlayerPrefs.HasKey(existKey))
        {
            return;
        }

        Adjust.trackEvent(new AdjustEvent(tag));

        if (once)
        {
            // The key is written after the event is handed to Adjust, so if trackEvent throws, the
            // tag stays unrecorded and a later call sends it again.
            PlayerPrefs.SetInt(existKey, 1);
        }
    }

    public static bool AreInterstitialDisplayConditionsMet()
    {
        return AdsManager.AreInterstitialDisplayConditionsMet();
    }
}
