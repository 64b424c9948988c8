/*
 * Creates the game's shared ScriptableObject assets and links them to each other. The events come
 * first as field initializers, and the constructor then builds the currency, configs, level
 * system, game manager, upgrades, skin data, tutorials and reporter, handing each the events and
 * assets it needs. C# runs field initializers before the constructor body, so every event already
 * exists when the constructor passes it on. Inside the constructor the order matters: Currency
 * must be set before Configs, Configs before the upgrades, and Levels before Tutorials and
 * Reporter, because each later asset receives a field that would otherwise still be null.
 */
using DG.Tweening;
using Framework.Game.Currency;
using GameAssets.Scripts;
using GameAssets.Scripts.Level;
using ScriptableObjectArchitecture;
using TMPro;
using UnityEngine;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// The game's ScriptableObject assets, loaded once for the program's run as Unity loads assets: events,
    /// currency, configs, the level system and its levels, upgrades, skins, tutorials and the analytics reporter.
    /// </summary>
    public class GameData
    {
        /// <summary>
        /// Scene names in play order. Chapter reads consecutive runs of this array, so Chapter(0,
        /// 3) and Chapter(3, 2) use indexes 0 to 2 and 3 to 4 when Many counts i from zero.
        /// </summary>
        public static readonly string[] LevelScenes = { "Level1", "Level2", "Level3", "Level4", "Level5" };

        /// <summary>
        /// Each field holds one event asset. Components handed the same field share that asset, so
        /// raising it reaches every one of them.
        /// </summary>
        public readonly GameEvent OnLevelLoaded = Asset<GameEvent>("OnLevelLoaded");
        public readonly GameEvent OnGameStart = Asset<GameEvent>("OnGameStart");
        public readonly GameEvent OnGameFail = Asset<GameEvent>("OnGameFail");
        public readonly GameEvent OnGameWon = Asset<GameEvent>("OnGameWon");
        public readonly GameEvent OnGameEnded = Asset<GameEvent>("OnGameEnded");
        public readonly GameEvent OnClickMapButton = Asset<GameEvent>("OnClickMapButton");
        public readonly GameEvent OnClickShopButton = Asset<GameEvent>("OnClickShopButton");
        public readonly GameEvent OnExitMap = Asset<GameEvent>("OnExitMap");
        public readonly GameEvent OnExitShop = Asset<GameEvent>("OnExitShop");
        public readonly GameEvent OnStartSpiralAnimation = Asset<GameEvent>("OnStartSpiralAnimation");
        public readonly GameEvent OnReachedFinish = Asset<GameEvent>("OnReachedFinish");
        public readonly GameEvent OnReachedBulbFinish = Asset<GameEvent>("OnReachedBulbFinish");
        public readonly GameEvent OnReachedMobFinish = Asset<GameEvent>("OnReachedMobFinish");
        public readonly GameEvent OnReachedFortuneFinish = Asset<GameEvent>("OnReachedFortuneFinish");
        public readonly GameEvent OnFinishFulled = Asset<GameEvent>("OnFinishFulled");
        public readonly GameEvent OnFinishAllSocketsReserved = Asset<GameEvent>("OnFinishAllSocketsReserved");
        public readonly GameEvent OnFortuneFinishFulled = Asset<GameEvent>("OnFortuneFinishFulled");
        public readonly GameEvent OnShowExtraBattery = Asset<GameEvent>("OnShowExtraBattery");
        public readonly GameEvent OnSpawnedExtraBatteries = Asset<GameEvent>("OnSpawnedExtraBatteries");
        public readonly GameEvent OnStartSpin = Asset<GameEvent>("OnStartSpin");
        public readonly GameEvent OnFirstTutorialShowed = Asset<GameEvent>("OnFirstTutorialShowed");
        public readonly GameEvent OnLevelsReset = Asset<GameEvent>("OnLevelsReset");
        public readonly GameEvent OnChapterReset = Asset<GameEvent>("OnChapterReset");
        public readonly GameEvent OnCurrencyReset = Asset<GameEvent>("OnCurrencyReset");
        /// <summary>
        /// These events carry an int. OnCurrencyChanged and OnCurrencyChangedBy are both handed to
        /// Currency below, under separate names.
        /// </summary>
        public readonly IntGameEvent OnLevelPassed = Asset<IntGameEvent>("OnLevelPassed");
        public readonly IntGameEvent OnChapterPassed = Asset<IntGameEvent>("OnChapterPassed");
        public readonly IntGameEvent OnCurrencyChanged = Asset<IntGameEvent>("OnCurrencyChanged");
        public readonly IntGameEvent OnCurrencyChangedBy = Asset<IntGameEvent>("OnCurrencyChangedBy");
        /// <summary>
        /// The aspect starts at 9/16, which is 0.5625. GameScene passes it to the main camera's
        /// CameraAspectSetter.
        /// </summary>
        public readonly FloatVariable Aspect = Asset<FloatVariable>("Aspect", a => a.Set("value", 9f / 16f));

        public readonly Currency Currency;
        public readonly GameConfigs Configs;
        public readonly GameLevelSystem Levels;
        public readonly GameManager GameManager;
        public readonly UpgradeBatteryCount UpgradeBatteryCount;
        public readonly UpgradeBatteryPower UpgradeBatteryPower;
        public readonly UpgradeOfflineEarning UpgradeOfflineEarning;
        public readonly SkinData SkinData;
        public readonly TutorialManager Tutorials;
        public readonly TinySauceReporter Reporter;
        /// <summary>
        /// These materials are made here and shared by reference. GameScene hands WaterMaterial and
        /// GroundMaterial to the environment's CostumeZoningHandler.
        /// </summary>
        public readonly Material WaterMaterial = new Material { name = "Water" };
        public readonly Material GroundMaterial = new Material { name = "Ground" };
        public readonly Material RampArrowMaterial = new Material { name = "RampArrow" };
        public readonly Material BulbLightMaterial = new Material { name = "BulbLight" };

        public GameData()
        {
            // Currency receives its three events. Configs, the upgrades, the shop, the leaderboard
            // and the reporter all take it, so it is built first.
            Currency = Asset<Currency>("Currency", c => c
                .Set("onCurrencyChanged", OnCurrencyChanged)
                .Set("onCurrencyReset", OnCurrencyReset)
                .Set("onCurrencyChangedBy", OnCurrencyChangedBy));

            // Tuning values under the names the config reads. Tweens use DOTween's Ease.OutQuad,
            // and the bonus wheel uses an ease-in-out curve from 0 to 1. The meshes, flags and
            // skin materials are freshly made named objects, twelve meshes and eight sprites, and
            // the Names text is loaded from Resources. Prices come in pairs, such as 200 and 100
            // for a common skin. keyCount is 3, the same as the three key pictures GameScene
            // builds for the chest room.
            Configs = Asset<GameConfigs>("GameConfigs", c => c
                .Set("currency", Currency)
                .Set("forwardSpeed", 10f).Set("batteryMinDistance", 1f).Set("horizontalMovementSpeed", 5f)
                .Set("clampedTiltAngle", 30f).Set("clampedXValue", 3.5f).Set("gravity", 20f)
                .Set("moveToCenterSpeed", 0.3f).Set("minSpeed", 4f).Set("jumpPower", 500f)
                .Set("batteryUpgradePosOffset", 0.6f).Set("batteryThrowInterval", 0.4f).Set("throwQueueSpeed", 5f)
                .Set("overpassJumpPower", 300f).Set("buttonJumpPower", 1500f).Set("downForcePower", 30f)
                .Set("tiltMultiplier", 1f).Set("tiltDuration", 0.2f).Set("tiltOffsetDuration", 0.3f)
                .Set("batteryRotateSpeed", 360f).Set("electricFollowSpeed", 20f)
                .Set("cameraBatteryYOffset", 8f).Set("cameraZoomOutDivider", 4f)
                .Set("batteryPower", 10f).Set("batteryPowerIncreaseValue", 1f).Set("maxBatteryPower", 50f)
                .Set("requiredUpdateCurrency", 100).Set("offlineEarningMultiplier", 10).Set("offlineEarningFirstValue", 100)
                .Set("saveTheBatteriesButtonDuration", 3f)
                .Set("toyUpAnimationEase", Ease.OutQuad).Set("toyForwardAnimationEase", Ease.OutQuad)
                .Set("batteryFillEase", Ease.OutQuad).Set("batteryFillRotateEase", Ease.OutQuad)
                .Set("defaultFont", Asset<TMP_FontAsset>("LilitaOne")).Set("notoFont", Asset<TMP_FontAsset>("NotoSans"))
                .Set("batteries", Many(12, i => new Mesh { name = $"Battery{i}" }))
                .Set("bonusWheelRotateEase", AnimationCurve.EaseInOut(0, 0, 1, 1))
                .Set("defaultSkinMat", new[] { new Material { name = "BatteryDefault" } })
                .Set("fireSkinMat", new[] { new Material { name = "BatteryFire" } })
                .Set("zebraSkinMat", new[] { new Material { name = "BatteryZebra" } })
                .Set("scrollSpeed", 5f).Set("names", Resources.Load<TextAsset>("Names"))
                .Set("flags", Many(8, i => new Sprite { name = $"Flag{i}" }))
                .Set("rankUpPointUntil1000", 30).Set("rankUpPointUntil750", 20).Set("rankUpPointUntil500", 15)
                .Set("rankUpPointUntil100", 10).Set("rankUpPointUntil1", 5)
                .Set("maxPrize", 500).Set("keyCount", 3)
                .Set("skinPrice", 200).Set("skinPriceAD", 100).Set("rareSkinPrice", 500).Set("rareSkinPriceAD", 300));

            // Two chapters: after the last level the game starts again at the second level.
            Levels = Asset<GameLevelSystem>("GameLevelSystem", l => l
                .Set("levels", new[] { Chapter(0, 3), Chapter(3, 2) })
                .Set("onLevelsReset", OnLevelsReset).Set("onChapterReset", OnChapterReset)
                .Set("onLevelPassed", OnLevelPassed).Set("onChapterPassed", OnChapterPassed)
                .Set("restartChapterIndex", 0).Set("restartLevelIndex", 1)
                .Set("onLevelLoaded", OnLevelLoaded));

            // The game manager's onGameLost is wired to OnGameFail, so anything that reacts to a
            // loss must listen to that field.
            GameManager = Asset<GameManager>("GameManager", g => g
                .Set("onGameStarted", OnGameStart).Set("onGameWon", OnGameWon)
                .Set("onGameLost", OnGameFail).Set("onGameEnded", OnGameEnded));

            // Asset names differ from field names here: UpgradeBatteryCount loads as
            // UpgradeStartUnit and UpgradeBatteryPower as UpgradeProduceSpeed. UpgradeFields reads
            // Configs, so these lines must stay after Configs is assigned.
            UpgradeBatteryCount = Asset<UpgradeBatteryCount>("UpgradeStartUnit", u => UpgradeFields(u));
            UpgradeBatteryPower = Asset<UpgradeBatteryPower>("UpgradeProduceSpeed", u => UpgradeFields(u));
            UpgradeOfflineEarning = Asset<UpgradeOfflineEarning>("UpgradeOfflineEarning", u => UpgradeFields(u).Set("gameConfigs", Configs));
            SkinData = Asset<SkinData>("SkinData");

            // This is a plain TutorialData, not an asset. It names the steer tutorial for level 0
            // and raises OnFirstTutorialShowed, which the HUD's TutorialPanel listens for.
            var firstTutorial = new TutorialData()
                .Set("level", 0).Set("tutorialName", "steer")
                .Set("onTutorialShowed", Calls(OnFirstTutorialShowed.Raise));
            // The tutorial manager reads Levels, so Levels must be built first. GameScene calls
            // its Show each time OnLevelLoaded is raised.
            Tutorials = Asset<TutorialManager>("TutorialManager", t => t
                .Set("levelSystem", Levels).Set("tutorialData", new[] { firstTutorial }));

            // GameScene calls the reporter's OnGameStart, OnGameWon and OnGameLost through event
            // listeners.
            Reporter = Asset<TinySauceReporter>("TinySauceReporter", r => r.Set("currency", Currency).Set("levels", Levels));
        }

        /// <summary>
        /// Builds one chapter of count GameLevel assets, each named after its scene and set to load
        /// that same scene. For example, Chapter(3, 2) with i = 0 and 1 gives Level4 and Level5. An
        /// index past the array's end throws IndexOutOfRangeException.
        /// </summary>
        private static LevelSystem.SubLevel Chapter(int first, int count) =>
            new LevelSystem.SubLevel().Set("levels", Many(count, i =>
                Asset<GameLevel>(LevelScenes[first + i], level => level.Set("sceneNameToLoad", LevelScenes[first + i]))));

        /// <summary>
        /// Gives an upgrade the three values all upgrades share and returns it, so a caller can
        /// chain further Set calls, as the offline upgrade does. It reads instance fields, so it
        /// works only once Configs and Currency are assigned.
        /// </summary>
        private T UpgradeFields<T>(T upgrade) where T : Upgrade =>
            upgrade.Set("Configs", Configs).Set("onLevelReset", OnLevelsReset).Set("currency", Currency);
    }
}
