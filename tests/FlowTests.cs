/*
 * Drives whole player flows through the GameTest base and checks them by their visible results:
 * objects found by name, text labels, PlayerPrefs keys, and the counts and lists kept by the ads,
 * analytics, rule and popup SDK classes. Input is scripted as Run commands such as tap, click with
 * an object name, hold, drag, release, wait with seconds, pause, resume and quit. Helpers such as
 * Level and StartRun set up a level or a running game first. BootTests passes 0.5 to the base to
 * look at the first half second, before the loading screen closes.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using Dreamteck.Splines;
using Example;
using GameAssets.Scripts;
using MoreMountains.NiceVibrations;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Voodoo.Chinese.Internal;
using Voodoo.Chinese.Internal.Ads;
using Voodoo.Chinese.Internal.Analysis;
using Voodoo.Chinese.Internal.Rule;
using Xunit;

namespace Game.Tests
{
    public class FlowTests : GameTest
    {
        /// <summary>
        /// Throws if no object has that name, because GetComponent is then called on the null that
        /// Named returns.
        /// </summary>
        private static string Text(string name) => Named(name).GetComponent<TMP_Text>().text;

        [Fact]
        public void LevelLoadBuildsTheTrackShowsTheBannerAndUnlocksTheMenuByLevel()
        {
            int loaded = 0;
            // The listener is added after the first load, so only the reload below is counted.
            Data.OnLevelLoaded.AddListener(() => loaded++);
            Assert.Equal(8, Find<SplineComputer>().pointCount);
            Assert.True(AdsManager.BannerShown);
            Assert.Equal("Level 1", Text("LevelText"));
            Assert.Null(Named("Upgrades"));
            Assert.Equal(new Color(0.5f, 0.8f, 1f), Camera.main.backgroundColor);
            Assert.Equal(1, PlayerPrefs.GetInt("_zone_color"));
            Data.UpgradeBatteryCount.CurrentLevel = 3;
            Level(1, 0);
            Assert.Equal(1, loaded);
            Assert.NotNull(Named("MobFinish"));
            Assert.Equal(6, Find<SplineComputer>().pointCount);
            Assert.Equal(3, Chain.GetBatteryCount());
            // Chapter 1, level 0 comes after the three levels of chapter 0, so its virtual index
            // is 3; the label counts from 1, giving "Level 4".
            Assert.Equal("Level 4", Text("LevelText"));
            Assert.NotNull(Named("Upgrades"));
            Assert.NotNull(Named("OfflineEarningInfo"));
            Assert.Null(Named("RewardBatteries"));
            Assert.Equal(new Color(1f, 0.7f, 0.5f), Camera.main.backgroundColor);
            Assert.Equal(2, PlayerPrefs.GetInt("_zone_color"));
            // Raising the level-loaded event by hand must leave the track at the six points of
            // this level rather than add to it.
            Data.OnLevelLoaded.Raise();
            Assert.Equal(6, Find<SplineComputer>().pointCount);
        }

        [Fact]
        public void TapOffTheUiStartsTheRunWithAFreshRewardAndTheFirstTutorialHint()
        {
            var reward = Find<CoinReward>();
            // A leftover reward of 7 is put in place first, so that the reset to 0 when the run
            // starts can be seen.
            reward.Set("currentLevelReward", 7);
            // A tap made while the shop is open must not start the run; only after Back does the
            // same tap start it.
            Run("click Shop", "tap");
            Assert.False(Data.GameManager.IsGameStarted);
            Run("click Back", "tap");
            Assert.True(Data.GameManager.IsGameStarted);
            // The start is reported as Level0 while the label shows Level 1.
            Assert.Equal(new[] { "Level0" }, AnalysisManager.Instance.StartedLevels);
            Assert.Equal(0, reward.CurrentLevelReward);
            Assert.True(Chain.SplineFollower.follow);
            Assert.Null(Named("MainMenu"));
            Assert.NotNull(Named("TutorialHint"));
            Run("wait 2.5");
            Assert.Null(Named("TutorialHint"));
            Assert.True(Chain.transform.position.z > 10);
        }

        [Fact]
        public void StartButtonStartsTheRunOnPointerDown()
        {
            ShowAgain(Named("MainMenu"));
            // No tap follows: pressing Start alone must be enough to begin following the spline.
            Run("click Start");
            Assert.True(Data.GameManager.IsGameStarted);
            Assert.Equal(new[] { "Level0" }, AnalysisManager.Instance.StartedLevels);
            Assert.True(Chain.SplineFollower.follow);
        }

        [Fact]
        public void HeldDraggedFingerSteersTheLeadBatteryAndTheChainAndCameraFollow()
        {
            StartRun();
            // A 2000-pixel drag to the left, wider than the 1080-pixel screen, is expected to
            // leave the lead battery at x = -3.5 and yawed left by more than 5 degrees.
            Run("wait 1", "hold", "drag -2000");
            var lead = Chain.FirstBattery.transform;
            Assert.Equal(-3.5f, lead.localPosition.x, 2);
            Assert.True(Mathf.DeltaAngle(0, lead.localEulerAngles.y) < -5);
            Run("release", "wait 1");
            // With precision 0 both values are rounded to whole degrees, so the yaw must be back
            // within about half a degree of straight ahead.
            Assert.Equal(0, Mathf.DeltaAngle(0, lead.localEulerAngles.y), 0);
            var follower = Chain.Batteries[1].transform.position;
            Assert.True(follower.z < lead.position.z);
            // The second battery trails behind the lead and has followed it left of x = -2.
            Assert.True(follower.x < -2);
            var camera = Named("CameraRig").transform.position;
            // Precision 1 rounds to one decimal: the rig tracks the chain's z and sits 8 units
            // above the lead battery.
            Assert.Equal(Chain.transform.position.z, camera.z, 1);
            Assert.Equal(lead.position.y + 8, camera.y, 1);
            Assert.True(Find<CinemachineVirtualCamera>().m_Lens.FieldOfView > 60);
            // After the two one-second waits, the progress bar is between 10 and 20 per cent full.
            Assert.InRange(Named("Progress").GetComponent<Image>().fillAmount, 0.1f, 0.2f);
        }

        [Fact]
        public void ContinuingAfterAWinLoadsAndKeepsTheNextLevel()
        {
            StartRun();
            // Thirteen seconds is expected to bring the run to its win. Continuing through both
            // screens loads level index 1, shown as Level 2 and saved to PlayerPrefs.
            Run("wait 13", "click SuccessContinue", "wait 2", "click LeaderboardContinue", "wait 1");
            Assert.NotNull(Named("VerticalFinish"));
            Assert.Equal("Level 2", Text("LevelText"));
            Assert.Equal(1, PlayerPrefs.GetInt("level"));
            Assert.Equal(1, PlayerPrefs.GetInt("virtualLevel"));
        }

        [Fact]
        public void SettingsSwitchSoundAndHapticsOffAndKeepThem()
        {
            ShowAgain(Named("MainMenu"));
            Run("click Settings");
            Assert.NotNull(Named("SettingsPanel"));
            // One impact is recorded while haptics are still on, so the Assert.Single at the end
            // proves that the run played with haptics off added none.
            HapticController.Instance.HeavyImpact();
            Assert.Equal(new[] { HapticTypes.HeavyImpact }, MMVibrationManager.Haptics);
            Assert.Equal("", Run("click GDPR", "click Haptic", "click Sound"));
            Assert.Contains("[Voodoo Popup] Shows the privacy settings, closed at once", Logs);
            Assert.NotNull(Named("HapticOff"));
            Assert.NotNull(Named("SoundOff"));
            Run("click Settings");
            Assert.Null(Named("SettingsPanel"));
            Level(0, 0);
            // After a reload the sound choice survives, and the audio source comes back muted.
            Assert.True(Find<AudioManager>().Get("audioSource") is AudioSource { mute: true });
            StartRun();
            Run("wait 1");
            Assert.Equal(4, Chain.GetBatteryCount());
            Assert.Single(MMVibrationManager.Haptics);
        }

        [Fact]
        public void RewardBatteriesButtonFromTheFifthLevelGivesFiveBatteriesForAVideo()
        {
            Assert.Null(Named("RewardBatteries"));
            Level(1, 1);
            Run("click RewardBatteries");
            Assert.Equal(1, AdsManager.RewardedVideosShown);
            Assert.Equal(6, Chain.GetBatteryCount());
            Assert.Null(Named("RewardBatteries"));
        }

        [Fact]
        public void OfflineEarningsPayWholeHoursAwayAndQuitSavesTheTime()
        {
            int coins = Data.Currency.CurrentCurrency;
            // Written with the current culture's default format, which DateTime.Parse reads back
            // at the end.
            PlayerPrefs.SetString("LastLogin", DateTime.Now.AddHours(-3.5).ToString());
            Level(0, 0);
            // 3.5 hours away counts as 3 whole hours and pays 300 coins. Once paid, the key is
            // deleted, and quitting writes a fresh time.
            Assert.Equal("You're offline for 3 hours.", Text("Description"));
            Assert.Equal("300", Text("Earned"));
            Assert.Equal(coins + 300, Data.Currency.CurrentCurrency);
            Assert.False(PlayerPrefs.HasKey("LastLogin"));
            Run("quit");
            Assert.InRange(DateTime.Parse(PlayerPrefs.GetString("LastLogin")), DateTime.Now.AddMinutes(-1), DateTime.Now);
        }

        [Fact]
        public void OfflineEarningsPayNothingUnderAnHour()
        {
            int coins = Data.Currency.CurrentCurrency;
            // Fifty minutes is under an hour: no panel is shown, no coins are paid, and the key is
            // kept rather than cleared.
            PlayerPrefs.SetString("LastLogin", DateTime.Now.AddMinutes(-50).ToString());
            Level(0, 0);
            Assert.Null(Named("OfflineEarning"));
            Assert.Equal(coins, Data.Currency.CurrentCurrency);
            Assert.True(PlayerPrefs.HasKey("LastLogin"));
        }

        [Fact]
        public void DeviceLanguageTranslatesTheLevelLabelWithNotoForJapanese()
        {
            var label = Named("LevelText").GetComponent<TMP_Text>();
            Assert.Equal("LilitaOne", label.font.name);
            Application.systemLanguage = SystemLanguage.Japanese;
            Level(0, 0);
            label = Named("LevelText").GetComponent<TMP_Text>();
            Assert.Equal("Japanese", I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.Equal("レベル 1", label.text);
            Assert.Equal("NotoSans", label.font.name);
            Application.systemLanguage = SystemLanguage.Unknown;
            // With Unknown as the system language, the Japanese chosen earlier stays current
            // across the reload.
            Level(0, 0);
            Assert.Equal("Japanese", I2.Loc.LocalizationManager.CurrentLanguage);
        }

        [Fact]
        public void AdsPauseTheGameWhileShownAndAWinHidesTheBannerAndReportsTheLevel()
        {
            // The stand-in logs each ad as it shows it: the time scale then is the one the ad sees.
            var scales = new List<float>();
            // Takes Time.timeScale at the moment each ad's log line is written, one entry per ad.
            Application.LogCallback record = (message, trace, type) =>
            {
                if (message.StartsWith("[Voodoo Ads] Shows a"))
                {
                    scales.Add(Time.timeScale);
                }
            };
            Application.logMessageReceived += record;
            StartRun();
            Run("wait 13");
            Assert.False(AdsManager.BannerShown);
            Assert.Equal(new[] { 0 }, AnalysisManager.Instance.PassedLevels);
            Run("click ClaimReward", "click SuccessContinue");
            Application.logMessageReceived -= record;
            // Both ads brought up by the two clicks saw a time scale of 0, and the scale is 1
            // again once they are closed.
            Assert.Equal(new[] { 0f, 0f }, scales);
            Assert.Equal(1, AdsManager.InterstitialsShown);
            Assert.Equal(1, AdsManager.RewardedVideosShown);
            Assert.Equal(1f, Time.timeScale);
        }

        [Fact]
        public void AnalyticsTrackATagOnceWithinTheFirstDayAndFollowTheAppLifecycle()
        {
            Assert.True(VoodooChinese.In24Hours);
            VoodooChinese.TrackTag("day1", true);
            // With once set to true, the second call sends nothing more to Adjust, and the tag is
            // remembered as uploaded.
            VoodooChinese.TrackTag("day1", true);
            Assert.Equal(new[] { "day1" }, com.adjust.sdk.Adjust.TrackedTokens);
            Assert.True(VoodooChinese.HasTagUpload("day1"));
            // The key and the round-trip "o" format match what AnalysisManager reads. A date one
            // day back falls outside the 24-hour window.
            PlayerPrefs.SetString("VoodooAnalysis.PlayerActiveDate", DateTime.Now.AddDays(-1).ToString("o"));
            Assert.False(VoodooChinese.In24Hours);
            Run("pause", "resume", "quit");
            // Pause, resume and quit reach Umeng as onPause, onResume and onKillProcess, in that
            // order.
            Assert.Equal(new[] { "onPause", "onResume", "onKillProcess" }, Umeng.Analytics.Calls);
        }

        [Fact]
        public void LevelSystemMovesAcrossChaptersAndWrapsToTheRestartPoint()
        {
            // Chapters: Level1..3, Level4..5; the restart point is chapter 0, level 1.
            var levels = Data.Levels;
            void Expect(int chapter, int level, int virtualLevel)
            {
                Assert.Equal((chapter, level, virtualLevel), (levels.CurrentChapterIndex, levels.CurrentLevelIndexInChapter, levels.VirtualLevelIndexForUI));
            }

            levels.SetLevel(0, 2);
            // From the last level of chapter 0 (index 2) the next is chapter 1, level 0, virtual
            // level 3, and all three values are saved.
            levels.ProceedToNextLevel();
            Expect(1, 0, 3);
            Assert.Equal((1, 0, 3), (PlayerPrefs.GetInt("chapter"), PlayerPrefs.GetInt("level"), PlayerPrefs.GetInt("virtualLevel")));
            levels.ProceedToPreviousLevel();
            Expect(0, 2, 2);
            levels.SetLevel(1, 1);
            levels.ProceedToNextLevel();
            // After the last level of the last chapter, the next wraps to the restart point,
            // chapter 0, level 1, while the virtual level keeps counting to 5.
            Expect(0, 1, 5);
            levels.SetLevel(0, 0);
            levels.ProceedToPreviousLevel();
            // Going back from the very first level also lands on the restart point, with the
            // virtual level at -1.
            Expect(0, 1, -1);
            // Indices 7 and 9 are beyond both the chapters and the levels, and are expected to end
            // at the last level: chapter 1, level 1, virtual level 4.
            levels.SetLevel(7, 9);
            Expect(1, 1, 4);
            Data.UpgradeBatteryCount.CurrentLevel = 3;
            // Besides moving the level, ResetLevel must put the battery upgrade back from 3 to 1.
            levels.ResetLevel();
            Expect(1, 0, 0);
            Assert.Equal(1, Data.UpgradeBatteryCount.CurrentLevel);
        }

        [Fact]
        public void TutorialIsShownOnlyOnce()
        {
            // The steer tutorial is already marked as seen, so after a reload a tap starts the run
            // with no hint.
            Assert.Equal(1, PlayerPrefs.GetInt("tutorial_steer"));
            Level(0, 0);
            Run("tap");
            Assert.True(Data.GameManager.IsGameStarted);
            Assert.Null(Named("TutorialHint"));
        }

        [Fact]
        public void GameFinishedReportsTheLevelNumberOfPassedLevelsOnly()
        {
            // Only passed games named LevelN, or left unnamed, are reported: Level12 gives 12 and
            // the unnamed call gives 0. Bonus and the failed Level3 give nothing, yet all four
            // calls count as games played.
            VoodooChinese.OnGameFinished(true, 0, "Level12");
            VoodooChinese.OnGameFinished(true, 0, "Bonus");
            VoodooChinese.OnGameFinished(false, 0, "Level3");
            VoodooChinese.OnGameFinished(true, 0);
            Assert.Equal(new[] { 12, 0 }, AnalysisManager.Instance.PassedLevels);
            Assert.Equal(4, AdsManager.GamesPlayed);
        }

        [Fact]
        public void TagNotMarkedOnceIsTrackedOnEveryCall()
        {
            // Without the once flag each call is sent, and nothing is marked as uploaded.
            VoodooChinese.TrackTag("run");
            VoodooChinese.TrackTag("run");
            Assert.Equal(new[] { "run", "run" }, com.adjust.sdk.Adjust.TrackedTokens);
            Assert.False(VoodooChinese.HasTagUpload("run"));
        }
    }

    /// <summary>The first half second after start, while the loading screen shows.</summary>
    public class BootTests : GameTest
    {
        public BootTests() : base(0.5f)
        {
        }

        [Fact]
        public void BootLoadsGameLogsAndShowsTheLoadingScreenUntilTheRuleCheckPasses()
        {
            var bar = (Image)Find<LoadingScreen>().Get("loadingBar");
            Assert.Null(Named("DefaultSceneLoader"));
            Assert.NotNull(Named("Managers"));
            Assert.Contains("Setting up logs", Logs);
            // Half a second in, the bar is part filled, between 20 and 80 per cent.
            Assert.InRange(bar.fillAmount, 0.2f, 0.8f);
            Assert.NotNull(Named("LoadingScreen"));
            Run("tap");
            // The main menu is already present while the loading screen still stands.
            Assert.NotNull(Named("MainMenu"));
            // The age tips button opens the popup dialog with the expected title.
            Assert.Equal("", Run("click AgeTips"));
            Assert.Equal("适龄提示说明", PopupRoot.Instance.LastTitle);
            // After 1.5 more seconds the bar is full, the rule check has passed exactly once, and
            // the loading screen is gone.
            Run("wait 1.5");
            Assert.Equal(1f, bar.fillAmount);
            Assert.Equal(1, RuleManager.Instance.ChecksPassed);
            Assert.Null(Named("LoadingScreen"));
        }
    }
}
