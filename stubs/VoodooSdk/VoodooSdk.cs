// Stand-in for Voodoo's China SDK (ads, analytics, real-name rule check, popups): calls are logged and recorded, nothing is shown or sent.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Voodoo.Chinese.Internal.Ads
{
    /// <summary>Ads are always available, show nothing and complete at once; rewarded videos count as watched to the end unless a test closes them early.</summary>
    public static class AdsManager
    {
        static AdsManager()
        {
            EngineLoop.Resetting += () =>
            {
                BannerShown = false;
                InterstitialsShown = RewardedVideosShown = GamesPlayed = 0;
                RewardedVideosWatched = true;
                DelayBeforeFirstInterstitial = DelayBetweenInterstitials = MaxGamesBetweenInterstitials = DelayBetweenRewardedVideoAndInterstitial = 0;
            };
        }

        public static bool BannerShown { get; private set; }
        public static int InterstitialsShown { get; private set; }
        public static int RewardedVideosShown { get; private set; }
        public static int GamesPlayed { get; private set; }
        /// <summary>For tests: whether the player watches a rewarded video to the end or closes it early.</summary>
        public static bool RewardedVideosWatched { get; set; } = true;
        public static int DelayBeforeFirstInterstitial { get; private set; }
        public static int DelayBetweenInterstitials { get; private set; }
        public static int MaxGamesBetweenInterstitials { get; private set; }
        public static int DelayBetweenRewardedVideoAndInterstitial { get; private set; }

        public static void OnGamePlayed()
        {
            GamesPlayed++;
            Debug.Log($"[Voodoo Ads] Game played ({GamesPlayed}) counted toward the interstitial conditions");
        }

        public static void reshowBannerAd()
        {
            BannerShown = true;
            Debug.Log("[Voodoo Ads] Shows the banner ad");
        }

        public static void hideBannerAd()
        {
            BannerShown = false;
            Debug.Log("[Voodoo Ads] Hides the banner ad");
        }

        public static void showInterstitialAd(Action onComplete, Action onFailed, bool ignoreConditions, string interstitialType)
        {
            InterstitialsShown++;
            Debug.Log($"[Voodoo Ads] Shows an interstitial ad ({interstitialType ?? "default"}), closed at once");
            onComplete?.Invoke();
        }

        public static bool IsRewardedVideoAvailable() => true;
        public static bool IsInterstitialAvailable() => true;

        public static void showVideo(Action<bool> onComplete, Action onFailed, string rewardedType)
        {
            RewardedVideosShown++;
            Debug.Log($"[Voodoo Ads] Shows a rewarded video ({rewardedType ?? "default"}), " + (RewardedVideosWatched ? "watched to the end at once" : "closed early"));
            onComplete?.Invoke(RewardedVideosWatched);
        }

        public static void SetInterstitialAdsDisplayConditions(int delayInSecondsBeforeFirstInterstitialAd, int delayInSecondsBetweenInterstitialAds, int maxGamesBetweenInterstitialAds, int delayInSecondsBetweenRewardedVideoAndInterstitial)
        {
            DelayBeforeFirstInterstitial = delayInSecondsBeforeFirstInterstitialAd;
            DelayBetweenInterstitials = delayInSecondsBetweenInterstitialAds;
            MaxGamesBetweenInterstitials = maxGamesBetweenInterstitialAds;
            DelayBetweenRewardedVideoAndInterstitial = delayInSecondsBetweenRewardedVideoAndInterstitial;
            Debug.Log($"[Voodoo Ads] Interstitial conditions: first after {delayInSecondsBeforeFirstInterstitialAd} s, {delayInSecondsBetweenInterstitialAds} s apart, " +
                      $"at most {maxGamesBetweenInterstitialAds} games apart, {delayInSecondsBetweenRewardedVideoAndInterstitial} s after a rewarded video");
        }

        public static bool AreInterstitialDisplayConditionsMet() => true;
    }
}

namespace Voodoo.Chinese.Internal.Analysis
{
    public class AnalysisManager
    {
        private const string ActiveDateKey = "VoodooAnalysis.PlayerActiveDate";
        private static AnalysisManager instance;
        private readonly List<int> passedLevels = new List<int>();
        private readonly List<string> startedLevels = new List<string>();
        private readonly List<(string name, Dictionary<string, object> properties)> customEvents = new List<(string, Dictionary<string, object>)>();

        static AnalysisManager()
        {
            EngineLoop.Resetting += () => instance = null;
        }

        private AnalysisManager()
        {
            _ = PlayerActiveDate;
        }

        /// <summary>Created on first use, which also stores the first active date if none is kept yet.</summary>
        public static AnalysisManager Instance => instance ??= new AnalysisManager();

        /// <summary>When the player was first active (the first use on this device), kept in PlayerPrefs.</summary>
        public DateTime PlayerActiveDate
        {
            get
            {
                if (!PlayerPrefs.HasKey(ActiveDateKey))
                {
                    PlayerPrefs.SetString(ActiveDateKey, DateTime.Now.ToString("o", CultureInfo.InvariantCulture));
                }

                return DateTime.Parse(PlayerPrefs.GetString(ActiveDateKey), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind);
            }
        }

        /// <summary>For the host: every level reported as passed, in order.</summary>
        public IReadOnlyList<int> PassedLevels => passedLevels;

        public void OnPassLevel(int level)
        {
            passedLevels.Add(level);
            Debug.Log($"[Voodoo Analysis] Reports level {level} passed");
        }

        /// <summary>For the host: every level reported as started, as the game names it, in order.</summary>
        public IReadOnlyList<string> StartedLevels => startedLevels;

        /// <summary>For the host: every custom event tracked, with its properties (null when none), in order.</summary>
        public IReadOnlyList<(string name, Dictionary<string, object> properties)> CustomEvents => customEvents;

        public void OnStartLevel(string level)
        {
            startedLevels.Add(level);
            Debug.Log($"[Voodoo Analysis] Reports the start of {level}");
        }

        public void TrackCustomEvent(string eventName, Dictionary<string, object> eventProperties)
        {
            customEvents.Add((eventName, eventProperties));
            Debug.Log($"[Voodoo Analysis] Tracks the event {eventName}" +
                      (eventProperties == null ? "" : $": {string.Join(", ", eventProperties.Select(p => $"{p.Key}={p.Value}"))}"));
        }
    }
}

namespace Voodoo.Chinese.Internal.Rule
{
    /// <summary>There is no rule service here (real-name sign-in and play-time limits): the player always passes.</summary>
    public class RuleManager
    {
        private static RuleManager instance;

        static RuleManager()
        {
            EngineLoop.Resetting += () => instance = null;
        }

        public static RuleManager Instance => instance ??= new RuleManager();

        public bool Initialized { get; private set; }
        public int ChecksPassed { get; private set; }

        public void PreInitial()
        {
            Initialized = true;
            Debug.Log("[Voodoo Rule] Prepares the sign-in and play-time rule service");
        }

        public void CheckRules(Action onComplete)
        {
            ChecksPassed++;
            Debug.Log("[Voodoo Rule] Checks sign-in and play-time rules: no rule service, the player passes");
            onComplete?.Invoke();
        }
    }
}

namespace Voodoo.Chinese.Internal
{
    public class PopupRoot
    {
        private static PopupRoot instance;

        static PopupRoot()
        {
            EngineLoop.Resetting += () => instance = null;
        }

        public static PopupRoot Instance => instance ??= new PopupRoot();

        /// <summary>For the host: the last dialog shown, null before any.</summary>
        public string LastTitle { get; private set; }
        public string LastContent { get; private set; }

        public void ShowDialogue(string title, string content)
        {
            LastTitle = title;
            LastContent = content;
            Debug.Log($"[Voodoo Popup] Shows a dialog: {title}\n{content}");
        }

        /// <summary>The privacy (GDPR) settings screen: shown and closed at once, as nothing is asked here.</summary>
        public void ShowPrivacySettings(Action onSettingsClosed)
        {
            Debug.Log("[Voodoo Popup] Shows the privacy settings, closed at once");
            onSettingsClosed?.Invoke();
        }
    }
}
