/*
 * Exercises the game's upgrades, skin shop, map, coins, audio, reusable components, procedural
 * image modifiers, network post and entry menu through the fresh program that the GameTest base
 * starts for every test. Tests drive the game mostly with typed player commands via Run, then read
 * the results back from the game data, PlayerPrefs, named scene objects, and private fields
 * reached with Get. Throwaway objects are built with the SceneKit helpers Node, Add, Set and Box.
 * The coin totals asserted throughout are consistent with a start of 250 coins: for example, 250 +
 * 20 + 5 gives the 275 later reloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EventRaisers.UnityCallbacks;
using Framework.Game.Currency;
using Game.Utilities;
using GameAssets.Scripts.Network;
using IxraLin.EventRaisers;
using IxraLin.EventRaisers.TriggerEventRaisers;
using IxraLin.EventRaisers.UnityCallbacks;
using IxraLin.Game;
using IxraLin.Game.AspectSetter;
using IxraLin.Game.Input;
using IxraLin.Game.Level;
using IxraLin.Game.Sound;
using IxraLin.Game.Utilities;
using ScriptableObjectArchitecture;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Voodoo.Chinese.Internal.Ads;
using Xunit;
using static Example.SceneKit;

namespace Game.Tests
{
    public class UpgradeTests : GameTest
    {
        /// <summary>
        /// Looks up a direct child by name under a named button, such as its Rewarded, Fader or
        /// PriceContainer part, and returns it whether or not it is active.
        /// </summary>
        private static GameObject Part(string button, string part) => Named(button).transform.Find(part).gameObject;

        [Fact]
        public void UpgradesAreBoughtWithCoinsOrVideoKeptAndResetWithTheLevels()
        {
            // From 250 coins, the first two clicks pay 100 each, leaving 50. The next UpgradeCount
            // price of 200 is then out of reach, so that button offers the rewarded video instead.
            Level(1, 0);
            Run("click UpgradeCount", "click UpgradePower");
            Assert.True(Part("UpgradeCount", "Rewarded").activeSelf);
            // This click goes through the video and is free, so UpgradeCount reaches level 3 with
            // its price at 400. The 50 added next makes 100, which exactly pays the UpgradeOffline
            // price and leaves 0 coins.
            Run("click UpgradeCount");
            Data.Currency.AddCurrency(50);
            Run("click UpgradeOffline");
            Assert.Equal(0, Data.Currency.CurrentCurrency);
            Assert.Equal(1, AdsManager.RewardedVideosShown);
            Assert.Equal(1, Data.SkinData.CurrentSkinIndex);
            Assert.Equal(3, Chain.GetBatteryCount());
            // Each saved upgrade entry holds three comma-separated numbers, and its first number
            // matches the next price, such as 400 after two levels of the count upgrade.
            Assert.Equal("400,3,2", PlayerPrefs.GetString("upgradeStartUnitKey"));
            Assert.Equal("200,2,1", PlayerPrefs.GetString("upgradeProduceSpeedKey"));
            Assert.Equal("200,2,110", PlayerPrefs.GetString("upgradeOfflineEarningKey"));
            // Reloading the level must keep the three batteries, because the count comes from the
            // saved upgrade rather than from the scene.
            Level(1, 0);
            Assert.Equal(3, Chain.GetBatteryCount());
            Data.Levels.ResetLevel();
            Assert.Equal("100,1,0", PlayerPrefs.GetString("upgradeStartUnitKey"));
            Assert.Equal(1, Data.UpgradeBatteryPower.CurrentLevel);
            // The panel is hidden and shown again so its buttons refresh after the reset. The 1000
            // − 900 below shows that the offline price is back to 100.
            ShowAgain(Named("Upgrades"));
            Data.Currency.SetCurrency(1000);
            Run("click UpgradeOffline");
            Assert.Equal(900, Data.Currency.CurrentCurrency);
        }

        [Fact]
        public void PricesGrowByTheBasePriceTimesTheLevel()
        {
            var upgrade = Data.UpgradeBatteryCount;
            // Passing false charges the price, so 250 − 100 leaves 150. Passing true, as in the
            // next two calls, leaves the coins unchanged.
            upgrade.Increase(1, false);
            Assert.Equal(150, Data.Currency.CurrentCurrency);
            Assert.Equal(200, upgrade.RequiredUpgradeCurrency);
            upgrade.Increase(1, true);
            upgrade.Increase(1, true);
            Assert.Equal(150, Data.Currency.CurrentCurrency);
            // Each level adds the base price times the level reached to the price. The prices run
            // 100, then 100 + 100×1 = 200, then 200 + 100×2 = 400, then 400 + 100×3 = 700.
            Assert.Equal(700, upgrade.RequiredUpgradeCurrency);
        }

        [Fact]
        public void BatteryPowerReachingItsCapBecomesTheMaximum()
        {
            var power = Data.UpgradeBatteryPower;
            // Nine free levels give a value of 9. The tenth level reaches the cap, where the value
            // jumps to the maximum of 50 instead of 10.
            power.Increase(9, true);
            Assert.Equal(9, power.CurrentValue);
            power.Increase(1, true);
            Assert.Equal(50, power.CurrentValue);
        }

        [Fact]
        public void SavedUpgradeEntryThatCannotBeParsedThrowsOnLoad()
        {
            // This entry has only two fields, so Load indexes past the end of the split array
            // while reading the third field.
            PlayerPrefs.SetString("upgradeProduceSpeedKey", "100,2");
            Assert.Throws<IndexOutOfRangeException>(() => Data.UpgradeBatteryPower.Load());
        }

        [Fact]
        public void AffordabilitySwitchesBetweenPriceAndRewardedOffers()
        {
            Level(0, 1);
            // At this point the count button is still mid-animation, so its scale has not settled
            // to one.
            Host.Wait(0.3f);
            Assert.NotEqual(Vector3.one, Named("UpgradeCount").transform.localScale);
            Data.Currency.SetCurrency(50);
            // At 50 coins against a 100 price on level 1, the button is disabled and faded rather
            // than offering a video.
            Host.Wait(0.1f);
            Assert.False(Named("UpgradeCount").GetComponent<Button>().interactable);
            Assert.True(Part("UpgradeCount", "Fader").activeSelf);
            Data.UpgradeBatteryCount.Increase(1, true);
            // After one free level the price is 200. With 60 coins, both the upgrade button and
            // the map's first station switch from their price to the rewarded offer.
            Data.Currency.SetCurrency(60);
            Run("click Map");
            Assert.True(Part("UpgradeCount", "Rewarded").activeSelf);
            Assert.False(Part("UpgradeCount", "PriceContainer").activeSelf);
            Assert.True(Part("Station1", "Rewarded").activeSelf);
            Assert.False(Part("Station1", "PriceContainer").activeSelf);
            // With 300 coins the 200 price is affordable again, so both offers switch back to
            // their price display.
            Data.Currency.SetCurrency(300);
            Host.Wait(0.1f);
            Assert.True(Part("UpgradeCount", "PriceContainer").activeSelf);
            Assert.False(Named("UpgradeCount").GetComponent<UpgradeButton>().IsRewardedActive);
            Assert.True(Part("Station1", "PriceContainer").activeSelf);
            Assert.False(Part("Station1", "Rewarded").activeSelf);
        }
    }

    public class SkinShopTests : GameTest
    {
        /// <summary>
        /// The shop is searched for again on each access, including while it is inactive, so the
        /// property still works after the shop closes.
        /// </summary>
        private SkinManager Shop => Find<SkinManager>();

        [Fact]
        public void SkinsAreBoughtSelectedAndWornByBatteriesAndCollectables()
        {
            Run("click Shop");
            Assert.NotNull(Named("ShopCamera"));
            Assert.Equal("+100", ((TMP_Text)Shop.Get("rewardText")).text);
            // The random pick runs over time, and the 2.2 second wait lets it settle on a skin.
            // The 200 price leaves 250 − 200 = 50 coins. Each owned skin is kept as a PlayerPrefs
            // key named by its index.
            Run("click Buy", "wait 2.2");
            int bought = Data.SkinData.CurrentSkinIndex;
            Assert.InRange(bought, 1, 5);
            Assert.Equal(1, PlayerPrefs.GetInt(bought.ToString()));
            Assert.Equal(50, Data.Currency.CurrentCurrency);
            Run("click Rare", "click Buy");
            // With only 50 coins, the rare price is shown in red and the purchase is refused.
            Assert.Equal(Color.red, ((TMP_Text)Shop.Get("priceText")).color);
            // The reward adds 300 to make 350. With RewardedVideosWatched cleared, the second
            // click adds nothing, and the time scale is back to 1.
            Run("click RewardCoins");
            Assert.Equal(350, Data.Currency.CurrentCurrency);
            AdsManager.RewardedVideosWatched = false;
            Run("click RewardCoins");
            Assert.Equal(350, Data.Currency.CurrentCurrency);
            Assert.Equal(1f, Time.timeScale);
            PlayerPrefs.SetInt("10", 1);
            // The fourth rare slot maps to skin 10, just as the second rare slot maps to skin 8 in
            // the next test: the rare slots are offset by 6.
            Run("click Rare", "click Skin4");
            Assert.Equal(10, Data.SkinData.CurrentSkinIndex);
            var battery = Chain.Batteries[0];
            // Selecting a skin swaps the mesh and materials both on the batteries already in the
            // chain and on collectables in the level.
            Assert.Same(Data.Configs.Batteries[10], ((MeshFilter)battery.Get("meshFilter")).mesh);
            Assert.Equal(Data.Configs.FireSkinMat, ((MeshRenderer)battery.Get("meshRenderer")).sharedMaterials);
            var collectable = Find<CollectableBattery>();
            Assert.Same(Data.Configs.Batteries[10], ((MeshFilter)collectable.Get("meshFilter")).mesh);
            Assert.Equal(Data.Configs.FireSkinMat, ((MeshRenderer)collectable.Get("meshRenderer")).sharedMaterials);
            Run("click Back");
            // Back closes the shop's parent and removes the shop camera.
            Assert.False(Shop.transform.parent.gameObject.activeSelf);
            Assert.Null(Named("ShopCamera"));
        }

        [Fact]
        public void ShopOpensOnBothTabsWithARareSkinSelected()
        {
            Data.SkinData.SaveSkin(8);
            Run("click Shop", "click Rare");
            Assert.True(Named("Skin2").transform.Find("Checkmark").gameObject.activeSelf);
            Run("click Common");
            Assert.True(Shop.isActiveAndEnabled);
        }

        [Fact]
        public void BoughtSkinsLeaveTheRandomPoolAndAnEmptyPoolRefusesToBuy()
        {
            // Every skin from 1 to 10 except 5 is marked as owned, so the common pool holds only
            // skin 5 and the rare pool holds only skin 11.
            foreach (var owned in new[] { 1, 2, 3, 4, 6, 7, 8, 9, 10 })
            {
                PlayerPrefs.SetInt(owned.ToString(), 1);
            }

            Data.Currency.SetCurrency(1000);
            // The first Buy takes the one skin left for 200, and the second Buy finds an empty
            // pool and leaves the coins at 800.
            Run("click Shop", "click Buy", "wait 2.2", "click Buy");
            Assert.Equal(5, Data.SkinData.CurrentSkinIndex);
            Assert.Equal(800, Data.Currency.CurrentCurrency);
            // A rare skin costs 500, so 800 − 500 leaves 300, and the second Buy is again refused.
            Run("click Rare", "click Buy", "wait 2.2", "click Buy");
            Assert.Equal(11, Data.SkinData.CurrentSkinIndex);
            Assert.Equal(1, PlayerPrefs.GetInt("11"));
            Assert.Equal(300, Data.Currency.CurrentCurrency);
        }
    }

    public class MapTests : GameTest
    {
        [Fact]
        public void StationsAreTappedOnTheMapUnlockedAndKept()
        {
            // The map controller is disabled and enabled again first, so it runs its enable-time
            // setup.
            ShowAgain(Named("MapController"));
            Run("click Map", "click MapBack", "click Map");
            Assert.Equal(0, AdsManager.RewardedVideosShown);
            // Fog is switched off while the map is open and switched back on once the map is left.
            Assert.False(RenderSettings.fog);
            // Tapping a locked station without enough coins starts a rewarded video.
            Run("tap 540 960");
            Assert.Equal(1, AdsManager.RewardedVideosShown);
            Data.Currency.AddCurrency(400);
            // With 650 coins, the second tap leaves 50, and both stations are then saved as
            // unlocked under their own PlayerPrefs keys.
            Run("wait 0.1", "tap 540 461");
            Assert.Equal(50, Data.Currency.CurrentCurrency);
            Assert.Equal(1, PlayerPrefs.GetInt("station_1"));
            Assert.Equal(1, PlayerPrefs.GetInt("station_2"));
            Run("tap 540 960");
            Assert.NotNull(Named("Station1Screen"));
            Run("click Station1Back", "click MapBack");
            Assert.Null(Named("Station1Screen"));
            Assert.Null(Named("MapRoot"));
            Assert.True(RenderSettings.fog);
            // Reloading the level reads the saved keys back, so every station on the map stays
            // unlocked.
            Level(0, 0);
            Run("click Map");
            Assert.All(Find<Map>().Get("stations") as Station[], station => Assert.True(station.IsUnlocked));
        }
    }

    public class CurrencyTests : GameTest
    {
        [Fact]
        public void CoinsAndKeysAreAddedSetResetShownAndKept()
        {
            int resets = 0;
            // The listener counts how often a reset is raised, so the test can check it fires
            // once.
            Data.OnCurrencyReset.AddListener(() => resets++);
            Data.Currency.AddCurrency(20);
            AppAssets.Scripts.CurrencyMovementHandler.Instance.AddCoins(Vector3.zero, 5);
            AppAssets.Scripts.CurrencyMovementHandler.Instance.AddKey(Vector3.zero);
            Singleton<CoinReward>.Instance.IncreaseCurrentLevelReward(3);
            Host.Wait(0.1f);
            // The label shows 278, which is the 275 saved coins plus the 3 coins of the current
            // level's reward. Reloading the asset shows that only the 275 were stored.
            Assert.Equal("278", Named("Coins").GetComponent<TMP_Text>().text);
            Assert.Equal(1, KeyDataHandler.Instance.KeyCount);
            var reloaded = Asset<Currency>("Currency");
            Assert.Equal(275, reloaded.CurrentCurrency);
            Assert.Equal(275, reloaded.TotalEarnedCurrency);
            Data.Currency.SetCurrency(40);
            // Setting the coins writes them straight to the currency key in PlayerPrefs.
            Assert.Equal(40, PlayerPrefs.GetInt("currency"));
            Data.Currency.ResetCurrency();
            Assert.Equal(0, Data.Currency.CurrentCurrency);
            Assert.Equal(1, resets);
        }

        [Fact]
        public void MultiplierTruncatesAndLifetimeTotalIgnoresSpending()
        {
            Data.Currency.Multiplier = 1.5f;
            // The multiplier applies to both signs and truncates. 15 × 1.5 = 22.5 becomes 22, and
            // −10 × 1.5 gives −15, so 250 + 22 − 15 = 257. The lifetime total grows only by the 15
            // added, giving 265.
            Data.Currency.AddCurrency(15);
            Data.Currency.AddCurrency(-10);
            Assert.Equal(257, Data.Currency.CurrentCurrency);
            Assert.Equal(265, Data.Currency.TotalEarnedCurrency);
        }
    }

    public class AudioTests : GameTest
    {
        private static AudioSource Source => Named("AudioManager").GetComponent<AudioSource>();

        private static PlaySound Player(params AudioClip[] clips)
        {
            // The node is built inactive so the clip list and the source are set before the
            // component's enable-time code runs.
            var node = Node("Sounds", active: false);
            var sound = node.Add<PlaySound>().Set("sounds", clips).Set("source", node.Add<AudioSource>());
            node.SetActive(true);
            return sound;
        }

        [Fact]
        public void ClipsStackPitchPlayFromTheirListsAndMuteIsKept()
        {
            AudioManager.Instance.PlayCollectClip();
            AudioManager.Instance.PlayCollectClip();
            // Each play within the pause raises the pitch by 0.2 for the next play, so two quick
            // plays sound at 1 and 1.2. The values are rounded to two places before they are
            // compared.
            Assert.Equal(new[] { 1f, 1.2f }, Source.played.Select(p => (float)Math.Round(p.pitch, 2)));
            // After 0.4 seconds without a play, the pitch falls back to 1.
            Host.Wait(0.4f);
            Assert.Equal(1f, Source.pitch);
            AudioClip first = new AudioClip(), second = new AudioClip(), other = new AudioClip();
            var sound = Player(first, second);
            sound.PlaySoundAtIndex(1);
            sound.PlaySoundByClip(other);
            sound.PlayRandom();
            var source = (AudioSource)sound.Get("source");
            // PlaySoundAtIndex and PlaySoundByClip play exactly the clip named, while PlayRandom
            // picks from the component's own list.
            Assert.Equal(new[] { second, other }, source.played.Take(2).Select(p => p.clip));
            Assert.Contains(source.played[2].clip, new[] { first, second });
            Run("click Settings", "click Sound");
            Assert.True(Source.mute);
            // Muting in the settings also applies to a PlaySound made afterwards, so the setting
            // outlives the click.
            Assert.True(((AudioSource)Player(first).Get("source")).mute);
        }

        [Fact]
        public void PitchKeepsStackingWhilePlayedWithinThePauseAndIsClamped()
        {
            AudioManager.Instance.PlayCollectClip();
            // Waits of 0.2 seconds stay inside the pause, so the pitch keeps climbing to 1.4.
            Host.Wait(0.2f);
            AudioManager.Instance.PlayCollectClip();
            Host.Wait(0.2f);
            Assert.Equal(1.4f, Source.pitch, 3);
            for (int i = 0; i < 9; i++)
            {
                AudioManager.Instance.PlaySocketClip();
            }

            // Nine more plays would pass 3, but the pitch stops at 3. Starting from −0.98, the
            // obstacle clip ends at −1.
            Assert.Equal(3f, Source.pitch);
            Source.pitch = -0.98f;
            AudioManager.Instance.PlayObstacleClip();
            Assert.Equal(-1f, Source.pitch);
        }
    }

    public class FrameworkComponentTests : GameTest
    {
        [Fact]
        public void LifecycleRaisersStartAfterAndDestroyersFollowTheEngine()
        {
            var calls = new List<string>();
            var node = Node("Raisers", active: false);
            node.Add<AwakeRaiser>().Set("onHappened", Calls(() => calls.Add("awake")));
            node.Add<OnEnableRaiser>().Set("onHappened", Calls(() => calls.Add("enable")));
            node.Add<StartRaiser>().Set("onHappened", Calls(() => calls.Add("start")));
            node.Add<OnDisableRaiser>().Set("onHappened", Calls(() => calls.Add("disable")));
            // StartAfter fires 0.5 seconds after the node starts. That comes after the raise at
            // 0.1 seconds and before the node is disabled, which fixes the expected order.
            node.Add<StartAfter>().Set("delay", 0.5f).Set("unityEvent", Calls(() => calls.Add("after")));
            var raiser = node.Add<GameEventRaiser>().Set("onHappened", Calls(() => calls.Add("raised")));
            node.SetActive(true);
            Host.Wait(0.1f);
            raiser.Raise();
            Host.Wait(0.5f);
            node.SetActive(false);
            Assert.Equal(new[] { "awake", "enable", "start", "raised", "after", "disable" }, calls);

            var delayed = Node("Delayed");
            delayed.Add<DestroyAfter>().Set("delay", 0.2f);
            var box = node.Box(Vector3.one);
            // DestroyComponent removes only the box collider and leaves its node in place.
            node.Add<DestroyComponent>().Set("componentToDestroy", box).Destroy();
            var whole = Node("Whole").Add<DestroyGameObject>();
            whole.Destroy();
            Host.Wait(0.1f);
            // A destroyed Unity object compares as false. So after 0.1 seconds, the object with
            // the 0.2-second delay still exists while the whole node is gone. After 0.3 seconds in
            // total, the delayed object is gone too.
            Assert.True(delayed);
            Assert.False(whole);
            Assert.Null(node.GetComponent<BoxCollider>());
            Host.Wait(0.2f);
            Assert.False(delayed);
        }

        [Fact]
        public void TriggerRaisersAnswerOnlyTheirTag()
        {
            var hits = new List<string>();
            var gate = Node("Gate", position: new Vector3(100, 0, 0));
            gate.Box(Vector3.one);
            gate.Add<TriggerEnter>().Set("targetTag", "Player").Set("onHappened", Calls(() => hits.Add("enter")));
            gate.Add<TriggerStay>().Set("targetTag", "Player").Set("onHappened", Calls(() => hits.Add("stay")));
            gate.Add<TriggerExit>().Set("targetTag", "Player").Set("onHappened", Calls(() => hits.Add("exit")));
            var stranger = Node("Stranger", position: new Vector3(100, 0, 0));
            // The stranger has a Rigidbody but no Player tag, so the trigger events are not raised
            // for it. It is then disabled so it cannot touch the gate again.
            stranger.Box(Vector3.one, false).gameObject.Add<Rigidbody>();
            Host.Wait(0.1f);
            stranger.SetActive(false);
            Assert.Empty(hits);
            var player = Node("Player", position: new Vector3(100, 0, 0));
            player.Box(Vector3.one, false, "Player").gameObject.Add<Rigidbody>();
            Host.Wait(0.1f);
            // Moving the player 5 units away takes it out of the unit box and raises the exit
            // event.
            player.transform.position = new Vector3(100, 0, 5);
            Host.Wait(0.1f);
            Assert.Equal("enter", hits.First());
            Assert.Contains("stay", hits);
            Assert.Equal("exit", hits.Last());
        }

        [Fact]
        public void EventProxiesTextsAndClicksReachTheirListeners()
        {
            var ping = Asset<GameEvent>("Ping");
            var picks = new List<int>();
            var proxy = Node("Proxy", active: false);
            // This proxy needs two raises of the event and then waits 0.5 seconds before it calls
            // one of its three listeners.
            proxy.Add<RandomGameEventProxy>().Set("gameEvent", ping).Set("delay", 0.5f).Set("eventCountToTrigger", 2)
                .Set("onGameEventTriggered", Calls(() => picks.Add(0), () => picks.Add(1), () => picks.Add(2)));
            // The raiseOnce proxy fires after 0.2 seconds and then destroys its own node, as the
            // check that it is false shows.
            var once = Node("Once", active: false);
            once.Add<RandomGameEventProxy>().Set("gameEvent", ping).Set("delay", 0.2f).Set("raiseOnce", true)
                .Set("onGameEventTriggered", Calls(() => picks.Add(9)));
            var label = Label("Label", null);
            var legacy = Node("Legacy").Add<UnityEngine.UI.Text>();
            var texts = Node("Texts", active: false);
            texts.Add<RandomTextEventRaiser>().Set("randomTexts", new[] { "A", "B" }).Set("textMeshField", label)
                .Set("unityUiTextField", legacy).Set("gameEvent", ping);
            proxy.SetActive(true);
            once.SetActive(true);
            texts.SetActive(true);
            ping.Raise();
            ping.Raise();
            Host.Wait(0.3f);
            // At 0.3 seconds only the short-delay proxy has fired. By 0.6 seconds the other proxy
            // has added one pick, chosen from 0 to 2.
            Assert.Equal(new[] { 9 }, picks);
            Assert.False(once);
            Assert.Contains(label.text, new[] { "A", "B" });
            // The random text raiser writes the same pick to both the TextMeshPro label and the
            // legacy text.
            Assert.Equal(label.text, legacy.text);
            Host.Wait(0.3f);
            Assert.Equal(2, picks.Count);
            Assert.InRange(picks[1], 0, 2);

            var text = Node("Number").Add<IxraLin.Game.UI.Text>().Set("text", legacy);
            text.SetText(7);
            Assert.Equal("7", legacy.text);

            var camera = Camera.main.transform;
            // The box sits 3 units along the main camera's forward direction, so a tap with no
            // coordinates lands on it.
            var button = Node("Clickable", position: camera.position + camera.forward * 3);
            button.Box(Vector3.one);
            button.Add<OnClick>().Set("onClicked", Calls(() => picks.Add(5)));
            Run("tap");
            Assert.Equal(5, picks.Last());
        }

        [Fact]
        public void CameraAspectZoningManagersScreenshotAndCohortsApply()
        {
            var lens = Node("Lens", active: false);
            var camera = lens.Add<Camera>();
            // The aspect comes from a float asset created with the value 2, and the camera takes
            // it when the node is enabled.
            lens.Add<CameraAspectSetter>().Set("aspect", Asset<FloatVariable>("Wide", a => a.Set("value", 2f)));
            lens.SetActive(true);
            Assert.Equal(2f, camera.aspect);

            var material = new Material();
            var texture = new Texture();
            var props = new MaterialProps().Set("colorChangeIsActive", true)
                .Set("colors", new[] { Color.red, Color.black }).Set("textures", new[] { new Texture(), texture });
            var zoning = Asset<Zoning>("Zoning", z => z.Set("elements", new[] { new ZoneElement().Set("material", material).Set("materialProps", props) }));
            // Index 5 runs past both two-entry lists, and the asserts expect the second colour and
            // the second texture to be set on the element's material.
            zoning.SetZoningByIndex(5);
            Assert.Equal(Color.black, material.GetColor("Color_1419722C"));
            Assert.Same(texture, material.GetTexture("Texture2D_7500B967"));

            Assert.Same(zoning, Asset<Managers>("Managers", m => m.Set("managers", new ScriptableObject[] { zoning })).GetManagers().Single());
            Assert.Same(Screenshot.Instance, Screenshot.Instance);
            // Repeated reads of Instance return the same object, and it comes with a screenshot
            // list already made.
            Assert.NotNull(Screenshot.Instance.Screenshots);
            Assert.Same(Find<ABTestHandler>(), ABTestHandler.Instance);
        }
    }

    public class ProceduralImageTests : GameTest
    {
        [Fact]
        public void CornerModifiersGiveTheirRadiiAndTheEmptySpriteIsThePlaceholder()
        {
            // The shorter side of the rectangle is 80, so the round modifier gives every corner a
            // radius of 40, half of that side.
            var rect = new Rect(0, 0, 200, 80);
            var image = Node("Image");
            Assert.Equal(new Vector4(1, 2, 3, 4), image.Add<FreeModifier>().Set("radius", new Vector4(1, 2, 3, 4)).CalculateRadius(rect));
            Assert.Equal(new Vector4(40, 40, 40, 40), image.Add<RoundModifier>().CalculateRadius(rect));
            Assert.Equal(new Vector4(7, 7, 7, 7), image.Add<UniformModifier>().Set("radius", 7f).CalculateRadius(rect));
            var edge = image.Add<OnlyOneEdgeModifier>().Set("radius", 5f).Set("side", OnlyOneEdgeModifier.ProceduralImageEdge.Left);
            // Only the two corners at the left edge get the radius. These are the first and last
            // components of the vector.
            Assert.Equal(new Vector4(5, 0, 0, 5), edge.CalculateRadius(rect));
            Assert.Equal("procedural_ui_image_default_sprite", EmptySprite.Get().name);
            Assert.True(EmptySprite.IsEmptySprite(EmptySprite.Get()));
            // Only the named default sprite counts as the empty sprite, and a freshly made sprite
            // does not.
            Assert.False(EmptySprite.IsEmptySprite(new Sprite()));
        }
    }

    public class NetworkPostTests : GameTest
    {
        private (string answer, Exception error) Send(string url, string body)
        {
            // The Post type is built by name through reflection and given the URL, the body and an
            // empty header dictionary.
            var post = (NetworkOperation<string>)Activator.CreateInstance(Type.GetType("IxraLin.Network.Post, Game"),
                url, body, new Dictionary<string, string>());
            string answer = null;
            Exception error = null;
            UniRx.ObservableExtensions.Subscribe(post, a => answer = a, e => error = e);
            post.Process();
            // This polls for up to 300 rounds of 10 ms plus a 0.02-second frame until an answer or
            // an error arrives. If neither comes, both stay null.
            for (int i = 0; i < 300 && answer == null && error == null; i++)
            {
                Thread.Sleep(10);
                Host.Wait(0.02f);
            }

            return (answer, error);
        }

        [Fact]
        public void PostSendsItsBodyAndReportsTheAnswerOrTheError()
        {
            // Binding to port 0 obtains a free port from the system. The port is then released for
            // the HTTP listener to use.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            using var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Only the first request is answered, with "got " followed by the body it received.
            listener.GetContextAsync().ContinueWith(task =>
            {
                var context = task.Result;
                string body = new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
                var bytes = System.Text.Encoding.UTF8.GetBytes("got " + body);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            });
            Assert.Equal("got score=3", Send(url, "score=3").answer);
            listener.Stop();
            // Once the listener has stopped, the same post reports an error instead of an answer.
            Assert.NotNull(Send(url, "score=3").error);
        }
    }

    public class EntryMenuTests : GameTest
    {
        [Fact]
        public void EntryButtonsAskForTheirScenes()
        {
            Node("Entry").Add<Entry>();
            // The three taps hit the menu's buttons from the bottom up. None of the scenes they
            // ask for is in the build, so each request leaves its own log line, which Logs
            // captures.
            Run("tap 400 1770", "tap 400 1570", "tap 400 1370");
            foreach (var scene in new[] { "AnalyticsEntry", "PushDemo", "SocialDemo" })
            {
                Assert.Contains($"Scene '{scene}' couldn't be loaded because it has not been added to the build settings.", Logs);
            }
        }
    }
}
