/*
 * Builds the Game scene in code when Game loads. The host is passed in so the builder can read the
 * shared assets from host.Data and hand back the battery container, the canvas and the full-screen
 * panels. Components are connected through the shared GameEvent assets. Panels start inactive;
 * listeners or button clicks show them, and exit events hide them again. Both restarting and
 * advancing a level switch on an inactive scene loader that loads Game again. Each helper builds
 * one part of the hierarchy and returns the object Build still has to connect.
 */
using System.Collections.Generic;
using System.Linq;
using AppAssets.Scripts;
using Cinemachine;
using DG.Tweening;
using Dreamteck.Splines;
using EventRaisers.UnityCallbacks;
using GameAssets.Scripts;
using GameAssets.Scripts.UI;
using IxraLin.EventRaisers.UnityCallbacks;
using IxraLin.Game.AspectSetter;
using IxraLin.Game.Utilities;
using ScriptableObjectArchitecture;
using TMPro;
using UnityEngine;
using UnityEngine.Animations;
using UnityEngine.Events;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// The Game scene as its scene file holds it: the managers, the battery chain on its spline, the camera,
    /// and the canvas with the HUD, main menu, shop, map and the end-of-level panels.
    /// </summary>
    public static class GameScene
    {
        /// <summary>
        /// Objects that other parts depend on, such as the VFX spawner, the pool and the offline
        /// handler, are created early and filled in later, once what they need exists.
        /// </summary>
        public static void Build(GameHost host)
        {
            var data = host.Data;
            var configs = data.Configs;

            // Managers first: the other scripts reach them from their own Awake and OnEnable.
            var managers = Node("Managers");
            // The EventManager holds ten of the shared events, the same assets GameData owns, so
            // raising one through it reaches every listener connected from GameData.
            var events = Node("EventManager", managers.transform).Add<EventManager>();
            events.OnLevelLoaded = data.OnLevelLoaded;
            events.OnGameStart = data.OnGameStart;
            events.OnGameFail = data.OnGameFail;
            events.OnGameWon = data.OnGameWon;
            events.OnGameEnded = data.OnGameEnded;
            events.OnClickMapButton = data.OnClickMapButton;
            events.OnClickShopButton = data.OnClickShopButton;
            events.OnExitMap = data.OnExitMap;
            events.OnExitShop = data.OnExitShop;
            events.OnStartSpiralAnimation = data.OnStartSpiralAnimation;
            Node("GameConfigsHandler", managers.transform).Add<GameConfigsHandler>().GameConfigs = configs;
            Node("SkinDataHandler", managers.transform).Add<SkinDataHandler>().SkinData = data.SkinData;
            Node("LocalizationManager", managers.transform).Add<LocalizationManager>();
            var audio = Node("AudioManager", managers.transform);
            // The AudioSource is added on the AudioManager's own object and passed to it. Each
            // clip comes from Clip, an empty clip named after its sound.
            audio.Add<AudioManager>().Set("audioSource", audio.Add<AudioSource>()).Set("gameConfigs", configs)
                .Set("collectBatteryClip", Clip("Collect")).Set("socketClip", Clip("Socket")).Set("toyFillClip", Clip("ToyFill"))
                .Set("obstacleClip", Clip("Obstacle")).Set("coinClip", Clip("Coin")).Set("failClip", Clip("Fail"))
                .Set("successClip", Clip("Success")).Set("pistonClip", Clip("Piston"));
            Node("HapticController", managers.transform).Add<HapticController>();
            // The spawner and the pool are kept in locals because their prefabs are set further
            // down, after the effects and the collect FX exist.
            var vfx = Node("VFXSpawner", managers.transform).Add<VFXSpawner>();
            var pool = Node("PoolingSystem", managers.transform).Add<PoolingSystem>();
            Node("CurrencyMovementHandler", managers.transform).Add<CurrencyMovementHandler>().Set("currency", data.Currency);
            Node("KeyDataHandler", managers.transform).Add<KeyDataHandler>();
            Node("AdsHandler", managers.transform).Add<AdsHandler>().Set("onLevelLoaded", data.OnLevelLoaded).Set("onGameEnded", data.OnGameEnded);
            var offline = Node("OfflineEarningHandler", managers.transform).Add<OfflineEarningHandler>();
            var abTest = Node("ABTestHandler", managers.transform);
            // ABTestHandler is not called directly: the AwakeRaiser on the same object calls
            // SetABTestCohorts through onHappened.
            abTest.Add<AwakeRaiser>().Set("onHappened", Calls(abTest.Add<ABTestHandler>().SetABTestCohorts));

            // Prefabs are kept apart, inactive, as assets are.
            var prefabs = Node("Prefabs", active: false);
            // Four effect prefabs, each destroying itself after 1 second. The spawner below relies
            // on this order: fx[0] is SocketFX and fx[3] is GemCannonFX.
            var fx = new[] { "SocketFX", "UpgradeFX", "ExplodeFX", "GemCannonFX" }.Select(name =>
            {
                var effect = Node(name, prefabs.transform);
                effect.Add<DestroyAfter>().Set("delay", 1f);
                return effect;
            }).ToArray();
            // The battery prefab is built like the lead battery but under the inactive Prefabs
            // node. The pool gets it first, then the four effects, five prefabs in all.
            var batteryPrefab = BuildBattery(prefabs.transform, data);
            pool.Set("prefabs", new List<GameObject> { batteryPrefab.gameObject }.Concat(fx).ToList());

            // The chain: the container follows the track; the lead battery is its child.
            var track = Node("Track").Add<SplineComputer>();
            var containerObject = Node("BatteryContainer");
            var follower = containerObject.Add<SplineFollower>();
            follower.spline = track;
            // The follower is tied to the track but set not to follow. The container receives it
            // as splineFollower.
            follower.follow = false;
            // The lead battery comes from the same BuildBattery as the prefab, so both share one
            // structure, and the container's list starts with it alone.
            var firstBattery = BuildBattery(containerObject.transform, data);
            // Unlike the other effects, CollectFX sits under the container rather than under
            // Prefabs. It has a Count label and becomes the spawner's collect prefab.
            var collectFx = Node("CollectFX", containerObject.transform).Add<CollectFX>().Set("count", Label("Count", containerObject.transform));
            vfx.Set("collectFXPrefab", collectFx).Set("socketFXPrefab", fx[0]).Set("upgradeFXPrefab", fx[1])
                .Set("explodeFXPrefab", fx[2]).Set("gemCannon", fx[3]);
            var container = containerObject.Add<BatteryContainer>()
                .Set("batteries", new List<Battery> { firstBattery }).Set("gameConfigs", configs).Set("gameManager", data.GameManager)
                .Set("onReachedFinish", data.OnReachedFinish).Set("firstBattery", firstBattery).Set("splineFollower", follower)
                .Set("onFinishAllSocketsReserved", data.OnFinishAllSocketsReserved).Set("onFinishFulled", data.OnFinishFulled)
                .Set("onGameStart", data.OnGameStart).Set("onGameEnded", data.OnGameEnded).Set("onReachedBulbFinish", data.OnReachedBulbFinish)
                .Set("onReachedMobFinish", data.OnReachedMobFinish).Set("onReachedFortuneFinish", data.OnReachedFortuneFinish)
                .Set("onFortuneFinishFulled", data.OnFortuneFinishFulled).Set("onShowExtraBattery", data.OnShowExtraBattery);
            // Show reads the battery count from this container.
            host.Container = container;
            Node("BatteryThrowHandler").Add<BatteryThrowHandler>().Set("onReachedMobFinish", data.OnReachedMobFinish)
                .Set("onGameEnded", data.OnGameEnded).Set("onSpawnedExtraBatteries", data.OnSpawnedExtraBatteries).Set("gameConfigs", configs);
            // One Movement object carries the movement, battery-upgrade and spline handlers. The
            // spline handler gets the same track the follower uses.
            var movement = Node("Movement");
            movement.Add<MovementHandler>().Set("gameConfigs", configs).Set("onGameStart", data.OnGameStart)
                .Set("onGameEnded", data.OnGameEnded).Set("onReachedFinish", data.OnReachedFinish)
                .Set("onReachedBulbFinish", data.OnReachedBulbFinish).Set("onFinishFulled", data.OnFinishFulled)
                .Set("onLevelLoaded", data.OnLevelLoaded).Set("onReachedMobFinish", data.OnReachedMobFinish);
            movement.Add<BatteryUpgradeHandler>().Set("upgradeBatteryCount", data.UpgradeBatteryCount)
                .Set("batteryContainer", container).Set("onLevelLoaded", data.OnLevelLoaded);
            movement.Add<SplineManager>().Set("splineComputer", track).Set("onLevelLoaded", data.OnLevelLoaded);

            // The camera rig rides with the container on x and z; CameraController keeps its height.
            var rig = Node("CameraRig");
            var constraint = rig.Add<ParentConstraint>();
            constraint.source = containerObject.transform;
            constraint.translationAxis = Axis.X | Axis.Z;
            // The camera sits 12 units behind the rig and is pitched 25 degrees down.
            var camera = Node("Main Camera", rig.transform, new Vector3(0, 0, -12));
            camera.tag = "MainCamera";
            camera.transform.localEulerAngles = new Vector3(25, 0, 0);
            camera.Add<Camera>();
            // Its aspect comes from the shared Aspect value, which starts at 9/16.
            camera.Add<CameraAspectSetter>().Set("aspect", data.Aspect);
            var virtualCamera = Node("VirtualCamera", rig.transform).Add<CinemachineVirtualCamera>();
            virtualCamera.m_Lens.FieldOfView = 60;
            // The controller gets the ParentConstraint itself and the 60-degree virtual camera, so
            // it can change how the rig follows the container.
            rig.Add<CameraController>().Set("onReachedFinish", data.OnReachedFinish).Set("parentConstraint", constraint)
                .Set("onGameEnded", data.OnGameEnded).Set("onGameWon", data.OnGameWon).Set("onGameLost", data.OnGameFail)
                .Set("gameConfigs", configs).Set("onFinishFulled", data.OnFinishFulled).Set("onReachedMobFinish", data.OnReachedMobFinish)
                .Set("onReachedFortuneFinish", data.OnReachedFortuneFinish).Set("onFortuneFinishFulled", data.OnFortuneFinishFulled)
                .Set("virtualCamera", virtualCamera);
            // The shop camera waits inactive under the rig. ShopCamera sits on its own root object
            // and receives it.
            var shopCamera = Node("ShopCamera", rig.transform, active: false);
            Node("ShopCameraController").Add<ShopCamera>().Set("root", shopCamera);
            // MapRoot is a child of the main camera, so the map stations built later stay in front
            // of the camera. It starts inactive.
            var mapRoot = Node("MapRoot", camera.transform, active: false);
            var environment = Node("Environment");
            // The four colour lists have three entries each, kept in the same order. The water and
            // ground materials are the shared ones from GameData.
            environment.Add<CostumeZoningHandler>().Set("gameLevelSystem", data.Levels)
                .Set("skyboxColors", new[] { new Color(0.5f, 0.8f, 1f), new Color(1f, 0.7f, 0.5f), new Color(0.6f, 0.5f, 0.9f) })
                .Set("water01Colors", new[] { new Color(0.1f, 0.5f, 0.9f), new Color(0.1f, 0.7f, 0.6f), new Color(0.3f, 0.3f, 0.8f) })
                .Set("water02Colors", new[] { new Color(0.1f, 0.3f, 0.7f), new Color(0.1f, 0.5f, 0.4f), new Color(0.2f, 0.2f, 0.6f) })
                .Set("fogColors", new[] { new Color(0.8f, 0.9f, 1f), new Color(1f, 0.85f, 0.7f), new Color(0.8f, 0.7f, 1f) })
                .Set("waterMat", data.WaterMaterial).Set("groundMat", data.GroundMaterial);
            environment.Add<WaterHandler>().Set("gameLevelSystem", data.Levels);

            // Loading and reloading: the level loads beside this scene at start; the reloader loads Game again.
            var reloader = Node("Reloader", active: false);
            // The reloader's DefaultSceneLoader does nothing until reload switches its object on.
            reloader.Add<DefaultSceneLoader>();
            UnityAction reload = () => reloader.SetActive(true);
            // nextLevel advances the level system before reloading, so the rebuilt scene finds the
            // new current level.
            UnityAction nextLevel = () =>
            {
                data.Levels.ProceedToNextLevel();
                reload();
            };
            // Every build of Game, first or reloaded, loads whatever level is current through this
            // StartRaiser.
            Node("LevelLoader").Add<StartRaiser>().Set("onHappened", Calls(data.Levels.LoadCurrentLevel));

            var canvas = UiNode("Canvas", null);
            // Show lists each active direct child of this canvas as a panel, so panels that should
            // be listed are made as its children.
            host.CanvasRoot = canvas.transform;
            // The loading screen's root starts inactive and is later counted among the blocking
            // panels.
            var loadingScreen = BuildLoadingScreen(canvas.transform);

            // HUD.
            var hud = UiNode("HUD", canvas.transform);
            // The extra-battery panel is a child of the canvas, not of the HUD. It therefore shows
            // as its own panel and blocks game input while active.
            var extraBatteryPanel = UiNode("ExtraBatteryPanel", canvas.transform, false);
            // The save-the-batteries button is built inside the HUD but hidden. InGamePanel
            // receives it along with its timer picture.
            var saveTheBatteries = Button("SaveTheBatteries", hud.transform);
            saveTheBatteries.gameObject.SetActive(false);
            hud.Add<InGamePanel>().Set("levelText", Label("LevelText", hud.transform)).Set("gameLevelSystem", data.Levels)
                .Set("fillImage", Picture("Progress", hud.transform)).Set("saveTheBatteriesTimer", Picture("SaveTimer", saveTheBatteries.transform))
                .Set("saveTheBattery", saveTheBatteries).Set("gameConfigs", configs).Set("onFortuneFinishFulled", data.OnFortuneFinishFulled)
                .Set("onShowExtraBattery", data.OnShowExtraBattery).Set("extraBatteryPanel", extraBatteryPanel);
            hud.Add<CurrencyPopup>().Set("currency", data.Currency).Set("currencyText", Label("Coins", hud.transform));
            // The hint label "Hold and drag to steer" is passed as the TutorialPanel's content
            // object.
            hud.Add<TutorialPanel>().Set("skipTutorialDuration", 2f).Set("content", Label("TutorialHint", hud.transform, "Hold and drag to steer").gameObject)
                .Set("onGameStart", data.OnGameStart).Set("onFirstTutorialShowed", data.OnFirstTutorialShowed);
            // On each win, a praise label is given one of three texts.
            hud.Add<RandomTextEventRaiser>().Set("randomTexts", new[] { "Awesome!", "Great!", "Perfect!" })
                .Set("textMeshField", Label("Praise", hud.transform)).Set("gameEvent", data.OnGameWon);

            var mainMenu = BuildMainMenu(canvas.transform, data);
            var shop = BuildShop(canvas.transform, data);
            var mapPanel = UiNode("MapPanel", canvas.transform, false);
            Button("MapBack", mapPanel.transform, data.OnExitMap.Raise);
            BuildMap(mapRoot.transform, mapPanel.transform, data);
            // BuildMainMenu's Shop and Map buttons already raise their click events; these
            // listeners also open the panels. The panels close through the OnExitShop and
            // OnExitMap listeners below.
            mainMenu.Find("Shop").GetComponent<Button>().onClick.AddPersistentListener(() => shop.SetActive(true));
            mainMenu.Find("Map").GetComponent<Button>().onClick.AddPersistentListener(() => mapPanel.SetActive(true));

            var failPanel = UiNode("FailPanel", canvas.transform, false);
            // Restart reloads the same level and starts hidden. FailPanel gets it along with a
            // SkipLevel button, and a completed reward runs nextLevel.
            var restart = Button("Restart", failPanel.transform, reload);
            restart.gameObject.SetActive(false);
            failPanel.Add<FailPanel>().Set("skipLevelButton", Button("SkipLevel", failPanel.transform))
                .Set("restartButton", restart).Set("onRewardComplete", Calls(nextLevel));

            // The leaderboard's continue button runs nextLevel.
            var leaderboard = BuildLeaderboard(canvas.transform, data, nextLevel);
            var chestRoom = UiNode("ChestRoom", canvas.transform, false);
            var successPanel = UiNode("SuccessPanel", canvas.transform, false);
            // The fader is a black picture made fully transparent. Its tween fades alpha to 1 over
            // 0.5 s, but only when started, because autoplay is off.
            var fader = Picture("Fader", canvas.transform);
            fader.color = new Color(0, 0, 0, 0);
            var successFader = fader.gameObject.Add<DOTweenAnimation>();
            successFader.autoPlay = false;
            successFader.animationType = DOTweenAnimation.AnimationType.Fade;
            successFader.endValueFloat = 1;
            successFader.duration = 0.5f;
            // When the fade ends, these listeners run in order: the success panel and chest room
            // are hidden, then the leaderboard is shown.
            successFader.onComplete.AddPersistentListener(() => successPanel.SetActive(false));
            successFader.onComplete.AddPersistentListener(() => chestRoom.SetActive(false));
            successFader.onComplete.AddPersistentListener(() => leaderboard.SetActive(true));
            // The success panel and the chest room receive the same fader, so either one can lead
            // to the leaderboard.
            BuildSuccessPanel(successPanel, chestRoom, successFader, data);
            BuildChestRoom(chestRoom, successFader, data);

            extraBatteryPanel.Add<ExtraBatteryPanel>().Set("rewardButton", Button("ExtraBatteries", extraBatteryPanel.transform))
                .Set("noThanksButton", Button("NoExtraBatteries", extraBatteryPanel.transform))
                .Set("onSpawnedExtraBatteries", data.OnSpawnedExtraBatteries);

            // The offline popup starts hidden, and its Collect button only hides it. The
            // OfflineEarningHandler made with the managers now gets this popup as its root, plus
            // its labels.
            var offlinePopup = UiNode("OfflineEarning", canvas.transform, false);
            Button("Collect", offlinePopup.transform, () => offlinePopup.SetActive(false));
            offline.Set("gameConfigs", configs).Set("root", offlinePopup).Set("description", Label("Description", offlinePopup.transform))
                .Set("earnedCoinText", Label("Earned", offlinePopup.transform)).Set("upgradeOfflineEarning", data.UpgradeOfflineEarning)
                .Set("currency", data.Currency);

            // The scene's event listeners.
            var listeners = Node("EventListeners");
            // Each Listen call makes its own proxy object named after the event plus Listener, so
            // one event can have several listeners that share a name. Here game start hides the
            // main menu and reports. Win and fail show their panels after 1 second but report at
            // once.
            Listen(listeners, data.OnGameStart, 0, () => mainMenu.gameObject.SetActive(false));
            Listen(listeners, data.OnGameStart, 0, data.Reporter.OnGameStart);
            Listen(listeners, data.OnGameWon, 1, () => successPanel.SetActive(true));
            Listen(listeners, data.OnGameWon, 0, data.Reporter.OnGameWon);
            Listen(listeners, data.OnGameFail, 1, () => failPanel.SetActive(true));
            Listen(listeners, data.OnGameFail, 0, data.Reporter.OnGameLost);
            // Tutorials are checked every time a level loads.
            Listen(listeners, data.OnLevelLoaded, 0, data.Tutorials.Show);
            Listen(listeners, data.OnExitShop, 0, () => shop.SetActive(false));
            Listen(listeners, data.OnExitMap, 0, () => mapPanel.SetActive(false));

            // These are the panels Press treats as covering the game. The HUD and main menu are
            // not listed, so touches while only they show go to the game.
            host.BlockingPanels = new[] { loadingScreen, shop, mapPanel, failPanel, successPanel, chestRoom, leaderboard, extraBatteryPanel, offlinePopup };
        }

        /// <summary>Calls the listener when the event is raised, after the delay: the scene's event wiring.</summary>
        private static void Listen(GameObject parent, GameEvent gameEvent, float delay, UnityAction call) =>
            Node(gameEvent.name + "Listener", parent.transform).Add<RandomGameEventProxy>()
                .Set("gameEvent", gameEvent).Set("delay", delay).Set("onGameEventTriggered", Calls(call));

        private static AudioClip Clip(string name) => new AudioClip { name = name };

        /// <summary>
        /// Used for both the pool's prefab and the container's lead battery. The tag and layer are
        /// both Battery. The finish collider, a unit box under FinishCollider, starts disabled, and
        /// Skin9Extra starts inactive under the mesh.
        /// </summary>
        public static Battery BuildBattery(Transform parent, GameData data)
        {
            var go = Node("Battery", parent);
            go.tag = "Battery";
            go.layer = LayerMask.NameToLayer("Battery");
            var body = go.Add<Rigidbody>();
            var baseCollider = go.Box(new Vector3(1, 1, 1), false);
            var modelRoot = Node("ModelRoot", go.transform);
            var model = Node("Model", modelRoot.transform);
            var mesh = Node("Mesh", model.transform);
            Node("Skin9Extra", mesh.transform, active: false);
            var finish = Node("FinishCollider", go.transform);
            var finishCollider = finish.Box(Vector3.one, true, "FinishBattery");
            finishCollider.enabled = false;
            return go.Add<Battery>().Set("rigidbody", body).Set("model", model.transform).Set("baseCollider", baseCollider)
                .Set("finishCollider", finishCollider).Set("batteryBaseModel", Node("Base", go.transform).transform)
                .Set("rayOrigin", Node("RayOrigin", go.transform, new Vector3(0, 0.5f, 0)).transform)
                .Set("leftWallCheckPoint", Node("LeftWallCheck", go.transform, new Vector3(-1, 0.5f, 0)).transform)
                .Set("rightWallCheckPoint", Node("RightWallCheck", go.transform, new Vector3(1, 0.5f, 0)).transform)
                .Set("meshFilter", mesh.Add<MeshFilter>()).Set("meshRenderer", mesh.Add<MeshRenderer>()).Set("modelRoot", modelRoot.transform);
        }

        /// <summary>
        /// The LoadingScreen component sits on the canvas object itself, so it stays active while
        /// its root panel is hidden.
        /// </summary>
        private static GameObject BuildLoadingScreen(Transform canvas)
        {
            var root = UiNode("LoadingScreen", canvas, false);
            canvas.gameObject.Add<LoadingScreen>().Set("loadingBar", Picture("LoadingBar", root.transform)).Set("root", root)
                .Set("btnAgeTips", Button("AgeTips", root.transform));
            return root;
        }

        /// <summary>
        /// The settings panel starts hidden, with the On markers shown and the Off markers hidden.
        /// Each enable or disable callback switches one pair together, so one marker of each pair
        /// is active after it runs. The upgrades panel also starts hidden, and the transform is
        /// returned so Build can find Shop and Map by name.
        /// </summary>
        private static Transform BuildMainMenu(Transform canvas, GameData data)
        {
            var menu = UiNode("MainMenu", canvas);
            var settingsPanel = UiNode("SettingsPanel", menu.transform, false);
            var hapticOn = UiNode("HapticOn", settingsPanel.transform);
            var hapticOff = UiNode("HapticOff", settingsPanel.transform, false);
            var soundOn = UiNode("SoundOn", settingsPanel.transform);
            var soundOff = UiNode("SoundOff", settingsPanel.transform, false);
            var upgrades = UiNode("Upgrades", menu.transform, false);
            var countButton = UpgradeButton("UpgradeCount", upgrades.transform, data.UpgradeBatteryCount, data);
            var powerButton = UpgradeButton("UpgradePower", upgrades.transform, data.UpgradeBatteryPower, data);
            // The three upgrade buttons go both to the UpgradeContainer and, through their Button,
            // to MainMenu.
            var offlineButton = UpgradeButton("UpgradeOffline", upgrades.transform, data.UpgradeOfflineEarning, data);
            upgrades.Add<UpgradeContainer>().Set("upgradeBatteryPower", data.UpgradeBatteryPower).Set("upgradeBatteryCount", data.UpgradeBatteryCount)
                .Set("upgradeOfflineEarning", data.UpgradeOfflineEarning).Set("upgradeBatteryPowerButton", powerButton)
                .Set("upgradeBatteryCountButton", countButton).Set("upgrageOfflineEarningButton", offlineButton).Set("gameConfigs", data.Configs);
            menu.Add<MainMenu>().Set("gameLevelSystem", data.Levels).Set("upgradeContainer", upgrades)
                .Set("offlineEarning", UiNode("OfflineEarningInfo", menu.transform, false)).Set("onLevelLoaded", data.OnLevelLoaded)
                .Set("rewardBatteryButton", Button("RewardBatteries", menu.transform))
                .Set("batteryCountUpgradeButton", countButton.Button).Set("batteryPowerUpgradeButton", powerButton.Button)
                .Set("offlineEarningUpgradeButton", offlineButton.Button)
                .Set("settingButton", Button("Settings", menu.transform)).Set("hapticButton", Button("Haptic", settingsPanel.transform))
                .Set("soundButton", Button("Sound", settingsPanel.transform)).Set("gdprButton", Button("GDPR", settingsPanel.transform))
                .Set("onEnableSettings", Calls(() => settingsPanel.SetActive(true))).Set("onDisableSettings", Calls(() => settingsPanel.SetActive(false)))
                .Set("onEnableHaptic", Calls(() => hapticOn.SetActive(true), () => hapticOff.SetActive(false)))
                .Set("onDisableHaptic", Calls(() => hapticOn.SetActive(false), () => hapticOff.SetActive(true)))
                .Set("onEnableSound", Calls(() => soundOn.SetActive(true), () => soundOff.SetActive(false)))
                .Set("onDisableSound", Calls(() => soundOn.SetActive(false), () => soundOff.SetActive(true)));
            // The Start button and MainMenuInput both reach the shared GameManager.
            menu.Add<StartGameButton>().Set("startButton", Button("Start", menu.transform)).Set("gameManager", data.GameManager);
            menu.Add<MainMenuInput>().Set("gameManager", data.GameManager).Set("onLevelLoaded", data.OnLevelLoaded);
            Button("Shop", menu.transform, data.OnClickShopButton.Raise);
            Button("Map", menu.transform, data.OnClickMapButton.Raise);
            return menu.transform;
        }

        /// <summary>
        /// Wraps a plain button in an UpgradeButton bound to one upgrade. Its Fader and Rewarded
        /// parts start hidden, and the price container starts shown.
        /// </summary>
        private static UpgradeButton UpgradeButton(string name, Transform parent, Upgrade upgrade, GameData data)
        {
            var button = Button(name, parent);
            return button.gameObject.Add<UpgradeButton>().Set("currency", data.Currency)
                .Set("requiredCurrenyText", Label("Price", button.transform)).Set("currentLevelText", Label("Level", button.transform))
                .Set("button", button).Set("upgrade", upgrade).Set("gameConfigs", data.Configs)
                .Set("fader", UiNode("Fader", button.transform, false)).Set("rewardedContainer", UiNode("Rewarded", button.transform, false))
                .Set("priceContainer", UiNode("PriceContainer", button.transform));
        }

        /// <summary>
        /// Builds six skin slots, each with a common and a rare sprite. content is declared inside
        /// the loop, so each slot's click listener selects its own slot, not the last one.
        /// </summary>
        private static GameObject BuildShop(Transform canvas, GameData data)
        {
            var shop = UiNode("Shop", canvas, false);
            var skins = UiNode("Skins", shop.transform);
            var manager = skins.Add<SkinManager>();
            for (int i = 0; i < 6; i++)
            {
                var slot = Button($"Skin{i}", skins.transform);
                var content = slot.gameObject.Add<SkinContent>();
                content.commonSkinSprite = new Sprite { name = $"CommonSkin{i}" };
                content.rareSkinSprite = new Sprite { name = $"RareSkin{i}" };
                content.questionMark = Picture("QuestionMark", slot.transform);
                content.Set("glowImage", UiNode("Glow", slot.transform, false)).Set("icon", Picture("Icon", slot.transform, false))
                    .Set("button", slot).Set("checkmark", UiNode("Checkmark", slot.transform, false))
                    .Set("starParticle", UiNode("Stars", slot.transform, false));
                slot.onClick.AddPersistentListener(() => manager.SkinSelect(content));
            }

            // The manager is set up after the slots exist, and Buy calls its SkinBuy.
            manager.Set("gameConfigs", data.Configs).Set("backButton", Button("Back", shop.transform))
                .Set("rareButton", Button("Rare", shop.transform)).Set("commonButton", Button("Common", shop.transform))
                .Set("rewardButton", Button("RewardCoins", shop.transform)).Set("currency", data.Currency)
                .Set("priceText", Label("Price", shop.transform)).Set("rewardText", Label("RewardText", shop.transform))
                .Set("skinData", data.SkinData);
            Button("Buy", shop.transform, manager.SkinBuy);
            return shop;
        }

        /// <summary>Stations stand in front of the main camera, so a tap on them hits them: the first at the screen's centre.</summary>
        private static void BuildMap(Transform mapRoot, Transform mapPanel, GameData data)
        {
            // Builds two stations, Station1 at y 0 and Station2 at y -12, both 40 units ahead.
            // Their prices are 300 and 600, shown on their labels, and prefKey station_1 and
            // station_2 keep their saved state apart. Each station also has its own hidden screen
            // under the map panel, with a back button.
            var stations = new List<Station>();
            for (int i = 0; i < 2; i++)
            {
                var go = Node($"Station{i + 1}", mapRoot, new Vector3(0, -12 * i, 40));
                go.Box(new Vector3(8, 8, 1), true, null, "Station");
                var screen = UiNode($"Station{i + 1}Screen", mapPanel, false);
                stations.Add(go.Add<Station>().Set("model", Node("Model", go.transform, active: false)).Set("price", 300 * (i + 1))
                    .Set("priceText", Label("Price", go.transform, $"{300 * (i + 1)}")).Set("currency", data.Currency)
                    .Set("priceContainer", Node("PriceContainer", go.transform)).Set("rewardedContainer", Node("Rewarded", go.transform))
                    .Set("areaImage", Node("Area", go.transform)).Set("nearCam", Node("NearCamera", go.transform, active: false))
                    .Set("screenCanvas", screen).Set("nearCamBackButton", Button($"Station{i + 1}Back", screen.transform))
                    .Set("unlockParticle", Node("UnlockParticle", go.transform, active: false)).Set("prefKey", $"station_{i + 1}"));
            }

            // Map gets the stations in creation order along with the level system. StationSelector
            // sits on the same object.
            var map = Node("MapController");
            map.Add<Map>().Set("root", mapRoot.gameObject).Set("stations", stations.ToArray()).Set("gameLevelSystem", data.Levels);
            map.Add<StationSelector>();
        }

        /// <summary>
        /// The continue button starts hidden and is shared by SuccessPanel and CoinReward. A
        /// successful reward hides the claim button.
        /// </summary>
        private static void BuildSuccessPanel(GameObject panel, GameObject chestRoom, DOTweenAnimation fader, GameData data)
        {
            var continueButton = Button("SuccessContinue", panel.transform);
            continueButton.gameObject.SetActive(false);
            var rewardButton = Button("ClaimReward", panel.transform);
            panel.Add<SuccessPanel>().Set("continueButton", continueButton)
                .Set("collectedCoinText", Label("CollectedCoins", panel.transform)).Set("chestRoomPanel", chestRoom)
                .Set("successFader", fader);
            panel.Add<CoinReward>().Set("blueArea", -30).Set("yellowArea", -70).Set("orangeArea", -110)
                .Set("rewardButton", rewardButton).Set("adRewardTextField", Label("AdReward", rewardButton.transform))
                .Set("defaultRewardTextField", Label("BaseReward", panel.transform)).Set("indicator", UiNode("Indicator", panel.transform))
                .Set("onRewardSuccess", Calls(() => rewardButton.gameObject.SetActive(false))).Set("currency", data.Currency)
                .Set("continueButton", continueButton);
        }

        /// <summary>
        /// Builds three key pictures, the same as the configs' keyCount of 3, and nine chests.
        /// chestButton is declared inside the loop, so each chest opens itself. The extra-key,
        /// no-thanks and continue buttons start hidden.
        /// </summary>
        private static void BuildChestRoom(GameObject room, DOTweenAnimation fader, GameData data)
        {
            var keys = UiNode("Keys", room.transform);
            for (int i = 0; i < 3; i++)
            {
                Picture($"Key{i + 1}", keys.transform);
            }

            var manager = room.Add<ChestManager>();
            for (int i = 0; i < 9; i++)
            {
                var chest = Button($"Chest{i + 1}", room.transform);
                var chestButton = chest.gameObject.Add<ChestButton>().Set("prizeText", Label("Prize", chest.transform))
                    .Set("chestIcon", UiNode("ChestIcon", chest.transform)).Set("prizeContainer", UiNode("PrizeContainer", chest.transform, false))
                    .Set("button", chest).Set("starParticle", UiNode("Stars", chest.transform, false));
                chest.onClick.AddPersistentListener(() => manager.OpenChest(chestButton));
            }

            manager.Set("gameConfigs", data.Configs).Set("KeyPanel", keys.transform).Set("emptyKeySprite", new Sprite { name = "EmptyKey" })
                .Set("defaultKeySprite", new Sprite { name = "Key" }).Set("extraKeyButton", Hidden(Button("ExtraKeys", room.transform)))
                .Set("noThanksButton", Hidden(Button("NoMoreKeys", room.transform))).Set("continueButton", Hidden(Button("ChestContinue", room.transform)))
                .Set("successFader", fader).Set("bestPrizeText", Label("BestPrize", room.transform));
        }

        /// <summary>
        /// Fifty rows are stacked 100 units apart downward: Row0 at y 0, Row1 at -100, Row49 at
        /// -4900. Each PersonPanel gets its labels and pictures directly. PersonManager sits on the
        /// row container, and LeaderBoardManager on the panel with the scroll view.
        /// </summary>
        private static GameObject BuildLeaderboard(Transform canvas, GameData data, UnityAction nextLevel)
        {
            var panel = UiNode("Leaderboard", canvas, false);
            var scroll = UiNode("Scroll", panel.transform).Add<ScrollRect>();
            var rows = UiNode("Rows", scroll.transform);
            for (int i = 0; i < 50; i++)
            {
                var row = UiNode($"Row{i}", rows.transform);
                ((RectTransform)row.transform).anchoredPosition = new Vector2(0, -100 * i);
                var person = row.Add<PersonPanel>().Set("gameConfigs", data.Configs);
                person.rank = Label("Rank", row.transform);
                person.name = Label("Name", row.transform);
                person.currency = Label("Currency", row.transform);
                person.flag = Picture("Flag", row.transform);
                person.diamondImage = Picture("Diamond", row.transform);
            }

            rows.Add<PersonManager>().Set("currency", data.Currency).Set("gameConfigs", data.Configs);
            panel.Add<LeaderBoardManager>().Set("currency", data.Currency).Set("gameConfigs", data.Configs)
                .Set("_scrollRectComponent", scroll).Set("_container", rows.transform)
                .Set("playerRank", Label("PlayerRank", panel.transform)).Set("playerCurrency", Label("PlayerCoins", panel.transform))
                .Set("onGameWon", data.OnGameWon);
            // The continue button starts hidden and runs nextLevel when clicked.
            panel.Add<LeaderboardPanel>().Set("continueButton", Hidden(Button("LeaderboardContinue", panel.transform, nextLevel)));
            return panel;
        }

        /// <summary>
        /// Deactivates the button and returns it, so a hidden button can be built inline inside a
        /// Set call.
        /// </summary>
        private static Button Hidden(Button button)
        {
            button.gameObject.SetActive(false);
            return button;
        }
    }
}
