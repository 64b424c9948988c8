/*
 * Play-through tests drive whole levels of a battery-chain runner and check the resulting game
 * state. Each test optionally picks a level with Level, starts play with StartRun or scripted Run
 * commands (tap, hold, drag, release, wait, click), then polls with Until and asserts on the
 * chain's z position and battery count, the currency, PlayerPrefs, ad counters and which named
 * objects exist. The small properties and helpers read that state, some through Get on non-public
 * fields. Coin and key figures chain across tests: the first level's reward of 17 reappears in the
 * success panel, coin-multiplier and leaderboard checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Dreamteck.Splines;
using Example;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Voodoo.Chinese.Internal.Ads;
using Voodoo.Chinese.Internal.Analysis;
using Xunit;

namespace Game.Tests
{
    public class PlayTests : GameTest
    {
        private float Z => Chain.transform.position.z;

        private int Count => Chain.GetBatteryCount();

        private int Coins => Data.Currency.CurrentCurrency;

        private bool Ended => Data.GameManager.IsGameEnded;

        /// <summary>
        /// Polls at most 600 times with 0.05 s waits, about 30 s of game time, then asserts once
        /// more, so a condition that never holds fails the test instead of letting later asserts
        /// run against an unfinished level.
        /// </summary>
        private void Until(Func<bool> condition)
        {
            for (int i = 0; i < 600 && !condition(); i++)
            {
                Host.Wait(0.05f);
            }

            Assert.True(condition());
        }

        /// <summary>
        /// Being shown means Named finds an object under that name; the other assertions rely on
        /// this to tell panels and effects apart.
        /// </summary>
        private static bool Shown(string name) => Named(name) != null;

        /// <summary>
        /// Expects the named object to exist and carry a TMP_Text; call it only after Shown or
        /// Until has confirmed the object.
        /// </summary>
        private static string Text(string name) => Named(name).GetComponent<TMP_Text>().text;

        private static string AdReward => ((TMP_Text)Find<CoinReward>().Get("adRewardTextField")).text;

        /// <summary>
        /// Returns the pitches of every recorded play of the named clip in play order, so rising
        /// pitch across repeated pick-ups can be checked.
        /// </summary>
        private static List<float> Pitches(string clip) =>
            ((AudioSource)Find<AudioManager>().Get("audioSource")).played.Where(p => p.clip.name == clip).Select(p => p.pitch).ToList();

        /// <summary>Wins the first level through the README session and waits for the success panel's continue.</summary>
        private void WinFirstLevel()
        {
            StartRun();
            Until(() => Shown("SuccessContinue"));
        }

        /// <summary>Runs level 3 with the chain steered back to the centre after the pick-ups, onto its sockets.</summary>
        private void CentreOnLevelThree()
        {
            Level(0, 2);
            StartRun();
            // Waits until the chain is past the pick-ups before the drag, so the steering lines it
            // up with the sockets instead of the collectables.
            Until(() => Z > 22);
            Run("hold", "drag 20", "release");
        }

        [Fact]
        public void PickUpsAddRewardBatteriesCoinsAndAKeyThatIsSavedOnTheWin()
        {
            StartRun();
            Until(() => Z > 13);
            Assert.Equal("+3", Text("Count"));
            // Pitch climbs 0.2 per collect; rounding to one decimal keeps float drift from
            // breaking the exact sequence comparison.
            Assert.Equal(new[] { 1f, 1.2f, 1.4f }, Pitches("Collect").Select(p => (float)Math.Round(p, 1)));
            Until(() => Z > 34);
            // Three collectables, then seven batteries through the x2 gate.
            Assert.Equal(3 + 7 * 2, CoinReward.Instance.CurrentLevelReward);
            Assert.Equal(1 + 3 + 3, Count);
            // The balance is still unpaid at this point: the HUD shows 268 = 251 + 17, the current
            // balance plus the level reward of 3 + 14.
            Assert.Equal(251, Coins);
            Assert.Equal("268", Text("Coins"));
            // The key is counted in memory as soon as it is collected, but it is written to
            // PlayerPrefs only once the level ends, as checked below.
            Assert.Equal(1, KeyDataHandler.Instance.KeyCount);
            Assert.Equal(0, PlayerPrefs.GetInt("keyCount"));
            Until(() => Z > 53);
            Assert.Equal(5, Count);
            Assert.Equal("0", Named("DecreaseGate").GetComponentInChildren<TMP_Text>().text);
            Until(() => Ended);
            Assert.Equal(1, PlayerPrefs.GetInt("keyCount"));
        }

        [Fact]
        public void SlicerTakesTheChainBeforeTheFinishAndTheFailPanelRestartsOrSkipsTheLevel()
        {
            Run("tap", "hold", "drag 20", "release");
            Until(() => Z > 40);
            Assert.Equal(4, Count);
            // A non-zero y rotation shows the slicer is spinning.
            Assert.NotEqual(0, Named("Slicer").transform.localEulerAngles.y);
            Until(() => Shown("FailPanel"));
            ShowAgain(Named("FailPanel"));
            Assert.Equal(0, Count);
            // The chain is emptied well before the finish near z 71.
            Assert.True(Z < 70);
            // Restart only appears two seconds after the fail panel: it is absent at 1.9 s and
            // clickable after another 0.1 s.
            Run("wait 1.9");
            Assert.False(Shown("Restart"));
            Run("wait 0.1", "click Restart", "wait 0.5");
            Assert.Equal(1, AdsManager.InterstitialsShown);
            Assert.True(Shown("MainMenu"));
            Run("tap", "hold", "drag 20", "release");
            Until(() => Shown("SkipLevel"));
            Run("click SkipLevel", "wait 0.5");
            Assert.Equal(1, AdsManager.RewardedVideosShown);
            // Skipping by rewarded video logs exactly one custom event and moves to level index 1,
            // whose level uses the vertical finish.
            Assert.Equal(new[] { "SkipLevelRV" }, AnalysisManager.Instance.CustomEvents.Select(e => e.name));
            Assert.Equal(1, Data.Levels.CurrentLevelIndex);
            Assert.True(Shown("VerticalFinish"));
        }

        [Fact]
        public void RampsJumpButtonAndOverpassPushTheLeadUpAndTheTurnPausesAndRecentresIt()
        {
            Level(0, 1);
            StartRun();
            var battery = Chain.FirstBattery;
            Until(() => Z > 45);
            // Upward impulses on the lead arrive in this order (ramp 500, jump button 1500,
            // overpass 300); only forces with positive y are compared.
            Assert.Equal(new[] { 500f, 1500f, 300f }, battery.Rigidbody.forces.Where(f => f.y > 0).Select(f => f.y));
            Assert.Equal(2, Pitches("Piston").Count);
            // The virtual camera pulls back behind z -4 while the lead is airborne.
            Assert.True(Find<CinemachineVirtualCamera>().transform.localPosition.z < -4);
            Assert.NotEqual(Vector2.zero, Data.RampArrowMaterial.mainTextureOffset);
            Until(() => Z > 50);
            // Between z 50 and 59 the turn turns off steering and recentres the lead to x 0;
            // movement comes back after the turn.
            Assert.False((bool)MovementHandler.Instance.Get("enableMovement"));
            Assert.Equal(0, battery.transform.localPosition.x, 2);
            Until(() => Z > 59);
            Assert.True((bool)MovementHandler.Instance.Get("enableMovement"));
            Assert.Equal(1, AdsManager.RewardedVideosShown);
        }

        [Fact]
        public void SocketsChainToyAndLargeToyTakeBatteriesAndOfferToSaveThem()
        {
            CentreOnLevelThree();
            var lanes = Named("RandomSocketRoad").transform;
            // Sorted before comparing because the test doesn't fix the children's order, only that
            // the three lanes sit at -3, 0 and 3.
            Assert.Equal(new[] { -3f, 0f, 3f }, Enumerable.Range(0, 3).Select(i => lanes.GetChild(i).localPosition.x).OrderBy(x => x));
            Until(() => Z > 40);
            Assert.Equal(13, Count);
            Until(() => Z > 53);
            // Two batteries are lost at the electric trap, 13 → 11.
            Assert.Equal(11, Count);
            Assert.True(Shown("ElectricFX"));
            Assert.NotEqual(-3, Named("AnimativeTrap").transform.localPosition.x);
            Until(() => Shown("SaveTheBatteries"));
            Assert.True(Shown("Battery4"));
            Assert.Equal(10, Named("Wire").GetComponent<SplineComputer>().GetPointPosition(2).y, 2);
            // Eight batteries stay in the large toy, leaving 3; saving them adds those 8 back,
            // hence 3 + 8.
            Assert.Equal(3, Count);
            Assert.True(Named("Toy8").transform.position.y > 1);
            ShowAgain(Named("HUD"));
            Run("click SaveTheBatteries");
            Assert.Equal(3 + 8, Count);
        }

        [Fact]
        public void CheckpointWavesItsFlagAndShowsAnInterstitialOnlyAfterTheFirstLevel()
        {
            StartRun();
            Until(() => Z > 40);
            Assert.True(Shown("Confetti"));
            Assert.NotEqual(0, Named("Flag").transform.localEulerAngles.z);
            Assert.Equal(0, AdsManager.InterstitialsShown);
            Level(0, 0);
            // With the saved virtual level at 1 the same checkpoint now shows an interstitial,
            // which is the only change from the first run.
            PlayerPrefs.SetInt("virtualLevel", 1);
            StartRun();
            Until(() => Z > 40);
            Assert.Equal(1, AdsManager.InterstitialsShown);
        }

        [Fact]
        public void PlainFinishCentresTheLeadAndWinsWhenTheEndColliderEmptiesTheChain()
        {
            StartRun();
            Until(() => Z > 71);
            // Gives the finish 0.4 s to recentre the lead before its x is checked.
            Run("wait 0.4");
            Assert.Equal(0, Chain.FirstBattery.transform.localPosition.x, 2);
            Assert.False(Ended);
            Until(() => Count == 0);
            // The win lands about one second after the last battery leaves the chain, so Ended is
            // only asserted after the extra 1.1 s.
            Run("wait 1.1");
            Assert.True(Ended);
            Assert.True(Shown("SuccessPanel"));
            Assert.False(Shown("FailPanel"));
        }

        [Fact]
        public void VerticalFinishFillsItsSocketsThenTheRestJumpToTheBonusPointAsTheCameraRises()
        {
            Level(0, 1);
            StartRun();
            // The spline follower stops at the vertical finish and resumes once the sockets are
            // filled, bracketing the checks below.
            Until(() => !Chain.SplineFollower.follow);
            var sockets = (List<Transform>)Find<VerticalFinish>().Get("batterySockets");
            Run("wait 0.3");
            Assert.All(sockets, socket => Assert.NotNull(socket.GetComponentInChildren<Battery>()));
            Assert.Equal(4, Count);
            Assert.True(Chain.FirstBattery.transform.position.y > 1);
            Assert.True(Find<CameraController>().transform.position.y > 10);
            Until(() => Chain.SplineFollower.follow);
            // After resuming, the remaining batteries land on the bonus point between z 88 and 90.
            Assert.InRange(Chain.FirstBattery.transform.position.z, 88, 90);
        }

        [Fact]
        public void BulbFinishPaysTenCoinsPerBatteryInTheConverterAndLightsTheBulbsWithoutOfferingBatteries()
        {
            CentreOnLevelThree();
            Until(() => Ended);
            // Three batteries reach the converter after the sockets and the toy.
            Assert.Equal(251 + 10 * 3, Coins);
            Assert.True(Shown("LeftFX") && Shown("RightFX"));
            Assert.Same(Data.BulbLightMaterial, Named("LeftBulb").GetComponent<MeshRenderer>().sharedMaterial);
            Assert.False(Shown("ExtraBatteryPanel"));
        }

        [Fact]
        public void MobFinishThrowsTheLeadWhileAFingerIsHeldAndWinsOneAndAQuarterSecondsAfterTheLast()
        {
            Level(1, 0);
            StartRun();
            // Waits for the mob camera, then a second more so the gates have been passed before
            // counting 8 batteries.
            Until(() => Shown("MobCamera"));
            Run("wait 1");
            Assert.Equal(8, Count);
            Assert.NotEqual(-6, Named("Gate0").transform.localPosition.x);
            var lead = Chain.FirstBattery;
            Run("hold", "wait 0.2");
            Assert.True(lead.IsThrowed);
            Assert.Equal(7, Count);
            Until(() => Shown("NoExtraBatteries"));
            Assert.Equal(1, Count);
            // The no-extra-batteries panel freezes time; clicking it restores a time scale of 1.
            Assert.Equal(0, Time.timeScale);
            Run("click NoExtraBatteries", "hold");
            Assert.Equal(1, Time.timeScale);
            Assert.False(Shown("ExtraBatteryPanel"));
            Until(() => Count == 0);
            Run("wait 1.1");
            // The win comes 1.25 s after the chain empties: not yet at 1.1 s, but done by 1.3 s.
            Assert.False(Ended);
            Run("wait 0.2");
            Assert.True(Ended);
        }

        [Fact]
        public void FortuneFinishFillsItsSocketsAndTheWheelPaysTenCoinsPerDiamondOfThePieceUnderThePointer()
        {
            Level(1, 1);
            StartRun();
            Until(() => !Chain.SplineFollower.follow);
            int coins = Coins;
            Assert.False(Ended);
            Until(() => Ended);
            // The paying piece is the one highest in world y, the one under the pointer once the
            // wheel stops.
            var piece = Find<BonusWheel>().GetComponentsInChildren<BonusWheelPiece>().OrderBy(p => p.transform.position.y).Last();
            // For example a piece worth 4 diamonds adds 40 coins to the balance taken when the
            // chain stopped.
            Assert.Equal(coins + 10 * piece.DiamondValue, Coins);
        }

        [Fact]
        public void ExtraBatteriesByRewardedVideoAddFifteenAndAreOfferedOnceBeforeTheWin()
        {
            Level(0, 1);
            StartRun();
            Until(() => Shown("ExtraBatteries"));
            Assert.Equal(1, Count);
            ShowAgain(Named("ExtraBatteryPanel"));
            Run("click ExtraBatteries");
            // One battery plus the fifteen granted gives 16; the range also accepts 15.
            Assert.InRange(Count, 15, 16);
            // The second rewarded video: this level already counts one by z 59, as the ramp test
            // shows.
            Assert.Equal(2, AdsManager.RewardedVideosShown);
            Assert.False(Shown("ExtraBatteryPanel"));
            Until(() => Ended);
            Assert.Equal(0, Count);
        }

        [Fact]
        public void SuccessPanelShowsTheCoinsAndWithFewerThanThreeKeysContinuesAfterTwoSecondsToTheLeaderboardPayingTheBase()
        {
            StartRun();
            Until(() => Shown("SuccessPanel"));
            ShowAgain(Named("SuccessPanel"));
            // 17 is the first level's reward (3 collectables + 7 × 2), paid unchanged when
            // continuing without the ad.
            Assert.Equal("17", Text("CollectedCoins"));
            Run("wait 1.9");
            Assert.False(Shown("SuccessContinue"));
            Run("wait 0.1");
            int coins = Coins;
            Run("click SuccessContinue", "wait 0.5");
            Assert.Equal(coins + 17, Coins);
            Assert.Equal(1, AdsManager.InterstitialsShown);
            // With fewer than three keys, continuing skips the chest room and goes straight to the
            // leaderboard.
            Assert.False(Shown("SuccessPanel") || Shown("ChestRoom"));
            Assert.True(Shown("Leaderboard"));
        }

        [Fact]
        public void CoinRewardSwingsItsMultiplierAndPaysTheShownValueByRewardedVideo()
        {
            WinFirstLevel();
            var shown = new HashSet<string>();
            // Thirty samples 0.05 s apart cover 1.5 s of the swinging indicator so every
            // multiplier appears.
            for (int i = 0; i < 30; i++)
            {
                Run("wait 0.05");
                shown.Add(AdReward);
            }

            // The three values are the base 17 times 2, 3 and 5; ordinal string sort gives 34, 51,
            // 85.
            Assert.Equal(new[] { "34", "51", "85" }, shown.OrderBy(s => s));
            int coins = Coins;
            Run("click ClaimReward", "wait 0.5");
            // The claim pays the value on display at the click.
            Assert.Equal(coins + int.Parse(AdReward), Coins);
            Assert.Equal(1, AdsManager.RewardedVideosShown);
            Assert.False(Shown("ClaimReward"));
            ShowAgain(Named("SuccessPanel"));
            ((Button)Find<CoinReward>().Get("rewardButton")).gameObject.SetActive(true);
            Run("click ClaimReward");
            Assert.Equal(2, AdsManager.RewardedVideosShown);
        }

        [Fact]
        public void ContinueWithThreeKeysOpensTheChestRoomWhereKeysOpenChestsForPrizes()
        {
            // Two saved keys plus the first level's key make three, which opens the chest room on
            // continue.
            PlayerPrefs.SetInt("keyCount", 2);
            Level(0, 0);
            WinFirstLevel();
            Run("click SuccessContinue", "wait 0.5");
            Assert.True(Shown("ChestRoom") && Shown("SuccessPanel"));
            ShowAgain(Named("ChestRoom"));
            Assert.Equal(0, AdsManager.InterstitialsShown);
            int coins = Coins;
            Run("click Chest1");
            int prize = int.Parse(Named("Chest1").GetComponentInChildren<TMP_Text>().text);
            Assert.Equal(coins + prize, Coins);
            // A single chest pays between 10 and 490 coins.
            Assert.InRange(prize, 10, 490);
            Assert.False(Named("Chest1").GetComponent<Button>().interactable);
            // Opening a chest spends and saves a key at once: 3 → 2 in PlayerPrefs.
            Assert.Equal(2, PlayerPrefs.GetInt("keyCount"));
            Run("click Chest2", "click Chest3");
            Assert.Equal(0, KeyDataHandler.Instance.KeyCount);
            Run("click ExtraKeys");
            // The extra-keys rewarded video refills the count to three, enough for chests 4 to 6.
            Assert.Equal(3, KeyDataHandler.Instance.KeyCount);
            Assert.Equal(1, AdsManager.RewardedVideosShown);
            Run("click Chest4", "click Chest5", "click Chest6", "click ChestContinue", "wait 0.5");
            Assert.Equal(1, AdsManager.InterstitialsShown);
            Assert.True(Shown("Leaderboard"));
        }

        [Fact]
        public void LeaderboardRanksThePlayerUpScrollsAndContinuesToTheNextLevel()
        {
            WinFirstLevel();
            Run("click SuccessContinue", "wait 0.6");
            // Rows 0 to 44 list ranks 1456 to 1500 around the player.
            Assert.Equal("#1500", Named("Row44").GetComponentInChildren<TMP_Text>().text);
            Assert.Equal("#1456", Named("Row0").GetComponentInChildren<TMP_Text>().text);
            // The saved rank drops by 30 from 1500 to 1470, the amount for ranks of 1000 and
            // above.
            Assert.Equal(1470, PlayerPrefs.GetInt("PlayerRank"));
            var rows = (RectTransform)Named("Rows").transform;
            var start = rows.anchoredPosition;
            Run("wait 1.5");
            Assert.NotEqual(start, rows.anchoredPosition);
            Assert.Equal("#1470", Text("PlayerRank"));
            ShowAgain(Named("Leaderboard"));
            Run("click LeaderboardContinue", "wait 0.5");
            // Both continues showed an interstitial: success panel then leaderboard.
            Assert.Equal(2, AdsManager.InterstitialsShown);
            Assert.Equal(1, Data.Levels.CurrentLevelIndex);
            Assert.True(Shown("VerticalFinish"));
        }

        [Fact]
        public void FullFortuneFinishWinsOnlyFromTheWheelWhenTheChainEmpties()
        {
            Level(1, 1);
            // Setting the increase gate's value through Set changes how many batteries reach the
            // wheel finish.
            Named("IncreaseGate").GetComponent<BatterySpawnGate>().Set("value", 5);
            Run("tap");
            Until(() => Shown("NoExtraBatteries"));
            Run("click NoExtraBatteries");
            Until(() => Count == 0);
            Run("wait 1");
            Assert.False(Ended);
            Until(() => Ended);
        }

        [Fact]
        public void KeyIsHiddenButNotGrantedAtThreeKeys()
        {
            PlayerPrefs.SetInt("keyCount", 3);
            Level(0, 0);
            StartRun();
            Until(() => Z > 22);
            // At three keys the key pickup is hidden and the count stays at 3.
            Assert.False(Shown("Key"));
            Assert.Equal(3, KeyDataHandler.Instance.KeyCount);
        }

        [Fact]
        public void CoinRewardMultiplierFollowsTheIndicatorAngleAndKeepsItOnABound()
        {
            WinFirstLevel();
            Run("click ClaimReward");
            var indicator = Named("Indicator").transform;
            // Angle to shown reward: 270 → 51, 345 → 34, 310 → 85, 290 → 85, 230 → 34 (17 × 3, 2,
            // 5, 5, 2).
            foreach (var (angle, shown) in new[] { (270, "51"), (345, "34"), (310, "85"), (290, "85"), (230, "34") })
            {
                indicator.localEulerAngles = new Vector3(0, 0, angle);
                Run("wait 0.05");
                Assert.Equal(shown, AdReward);
            }
        }

        [Fact]
        public void RankUpAmountFollowsTheSavedRankBracketAndTheRankNeverDropsBelowOne()
        {
            var leaderboard = Find<LeaderboardPanel>().gameObject;
            PlayerPrefs.SetInt("PlayerRank", 3);
            leaderboard.SetActive(true);
            Run("wait 0.1");
            // A saved rank of 3 minus a rank-up of 5 would go below 1, so the rank is kept at 1.
            Assert.Equal(1, PlayerPrefs.GetInt("PlayerRank"));
            foreach (var (rank, amount) in new[] { (1, 0), (1000, 30), (750, 20), (500, 15), (100, 10), (2, 5) })
            {
                // Deactivating and reactivating the panel makes it read the newly saved rank again
                // before rankUpAmount is checked.
                leaderboard.SetActive(false);
                PlayerPrefs.SetInt("PlayerRank", rank);
                leaderboard.SetActive(true);
                // Brackets: rank 1 → 0, 2 → 5, 100 → 10, 500 → 15, 750 → 20, 1000 → 30.
                Assert.Equal(amount, PersonManager.Instance.rankUpAmount);
            }
        }
    }
}
