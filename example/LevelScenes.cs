using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Dreamteck.Splines;
using GameAssets.Scripts.Level;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// One level scene for each finish kind. Each is an EnvironmentRoot whose platforms give the track, straight
    /// along z, with the pick-ups, hazards and track features of the level along it.
    /// </summary>
    public static class LevelScenes
    {
        private static GameData data;
        private static Transform root;

        public static void Register(GameData gameData)
        {
            data = gameData;
            UnityEngine.SceneManagement.SceneManager.Register("Level1", () => Build(160, Level1));
            UnityEngine.SceneManagement.SceneManager.Register("Level2", () => Build(180, Level2));
            UnityEngine.SceneManagement.SceneManager.Register("Level3", () => Build(160, Level3));
            UnityEngine.SceneManagement.SceneManager.Register("Level4", () => Build(120, Level4));
            UnityEngine.SceneManagement.SceneManager.Register("Level5", () => Build(120, Level5));
        }

        private static void Build(float length, System.Action items)
        {
            root = Node("EnvironmentRoot").transform;
            var platforms = Many((int)(length / 40), i =>
            {
                var platform = Node($"Platform{i + 1}", root, new Vector3(0, 0, 40 * i)).Add<PlatformInfo>();
                platform.Points = new[] { Node("Start", platform.transform).transform, Node("End", platform.transform, new Vector3(0, 0, 39)).transform };
                return platform;
            });
            root.gameObject.Add<EnvironmentRoot>().Set("platformInfos", platforms);
            foreach (var side in new[] { -5f, 5f })
            {
                Node("Wall", root, new Vector3(side, 0, length / 2)).Box(new Vector3(1, 3, length), false, null, "Wall");
            }

            items();
        }

        /// <summary>
        /// The first stretch of every level: three collectables, a gem and a key on the left, a battery gate and a
        /// multiplier gate across the track.
        /// </summary>
        private static void Prelude(int gateValue)
        {
            for (int i = 0; i < 3; i++)
            {
                Collectable(8 + 2 * i);
            }

            Item("Gem", 16, -1.5f, tag: "Gem");
            Item("Key", 20, -1.5f).Add<Key>();
            SpawnGate(26, GateType.Increase, gateValue);
            var multiplier = Item("MultiplierGate", 32, size: Wide);
            multiplier.Add<MultiplierGate>().Set("multiplierText", Label("Text", multiplier.transform, "x2")).Set("multiplierValue", 2)
                .Set("gemCannonSpawnPoint", Node("GemCannon", multiplier.transform).transform);
        }

        private static void Level1()
        {
            Prelude(3);
            Item("Checkpoint", 38, size: Wide).Add<Checkpoint>().Set("flagAnimation", Animation(Node("Flag", root), DOTweenAnimation.AnimationType.LocalRotate, new Vector3(0, 0, 30)))
                .Set("confetti", Node("Confetti", root, active: false));
            Trap(44, 2.5f);
            SpawnGate(50, GateType.Decrease, 2);
            Toy(58, 4);
            var road = Node("Road", root).Add<Road>().Set("endPoint", Node("RoadEnd", root, new Vector3(0, 0, 160)).transform);
            Node("FirstGroundSetter", root).Add<FirstGroundSetter>().Set("newRoad", road.gameObject).Set("oldRoad", Node("OldRoad", root));
            Finish<Finish>(70, data.OnReachedFinish);
            Item("EndCollider", 84, size: Wide, tag: "EndCollider");
        }

        private static void Level2()
        {
            Prelude(4);
            var ramp = Item("JumpRamp", 36, size: Wide, tag: "JumpRamp");
            ramp.Add<RampAnimation>().Set("arrowMat", data.RampArrowMaterial);
            Item("JumpButton", 40, size: Wide, tag: "JumpButton").Add<JumpButton>();
            Item("Overpass", 44, size: Wide, tag: "Overpass").Add<Overpass>();
            Item("Turn", 48, size: Wide, tag: "Turn");
            var ads = Item("AdsArea", 54, size: Wide);
            ads.Add<AdsArea>().Set("baseCollider", ads.GetComponent<Collider>());
            var finish = Finish<VerticalFinish>(70, data.OnReachedFinish);
            finish.Set("batterySockets", Many(4, i => Node($"Socket{i}", finish.transform, new Vector3(1.5f * i - 2.25f, 3, 0)).transform).ToList())
                .Set("onFinishFulled", data.OnFinishFulled).Set("onFinishAllSockectReserved", data.OnFinishAllSocketsReserved)
                .Set("bonusPoint", Node("BonusPoint", root, new Vector3(0, 0, 90)).transform).Set("gameConfigs", data.Configs);
            Item("EndCollider", 100, size: Wide, tag: "EndCollider");
        }

        private static void Level3()
        {
            Prelude(10);
            var lanes = Node("RandomSocketRoad", root, new Vector3(0, 0, 38));
            lanes.Add<RandomSocketRoad>().Set("containers", Many(3, i => Socket(0, 0, lanes.transform).transform).ToList());
            var trap = Node("AnimativeTrap", root, new Vector3(-3, 0, 42));
            trap.Add<AnimativeTrap>().Set("firstAnimation", Animation(trap, DOTweenAnimation.AnimationType.LocalMove, new Vector3(1, 0, 0), loops: -1))
                .Set("secondAnimation", Animation(trap, DOTweenAnimation.AnimationType.LocalMove, new Vector3(-1, 0, 0)));
            ChainToy(48);
            Toy(60, 8);
            var finish = Finish<BulbFinish>(72, data.OnReachedBulbFinish);
            var converter = Item("Converter", 76, size: Wide);
            finish.Set("coverterRigidbody", converter.Add<Rigidbody>());
            var bulbs = Item("BulbGroup", 80, size: Wide);
            bulbs.Add<BulbGroup>().Set("leftBulb", Node("LeftBulb", bulbs.transform).Add<MeshRenderer>())
                .Set("rightBulb", Node("RightBulb", bulbs.transform).Add<MeshRenderer>())
                .Set("leftFX", Node("LeftFX", bulbs.transform, active: false)).Set("rightFX", Node("RightFX", bulbs.transform, active: false))
                .Set("lightMat", data.BulbLightMaterial);
            Item("EndCollider", 90, size: Wide, tag: "EndCollider");
        }

        private static void Level4()
        {
            Prelude(5);
            var lanes = Node("RandomSocketWideRoad", root, new Vector3(0, 0, 40));
            lanes.Add<RandomSocketWideRoad>().Set("containers", Many(4, i => Socket(0, 0, lanes.transform).transform).ToList());
            var finish = Finish<MobFinish>(60, data.OnReachedMobFinish);
            finish.Set("virtualCam", Node("MobCamera", finish.transform, active: false)).Set("onReachedMobFinish", data.OnReachedMobFinish);
            var gates = Node("Gates", root, new Vector3(0, 0, 80));
            gates.Add<GateAnimator>().Set("gates", Many(3, i => Node($"Gate{i}", gates.transform, new Vector3(-6 + 4 * i, 0, 0)).transform))
                .Set("spawnPoint", Node("Spawn", gates.transform, new Vector3(-6, 0, 0)).transform)
                .Set("despawnPoint", Node("Despawn", gates.transform, new Vector3(6, 0, 0)).transform).Set("gameConfigs", data.Configs);
        }

        private static void Level5()
        {
            Prelude(6);
            var finish = Finish<FortuneFinish>(60, data.OnReachedFortuneFinish);
            var container = Node("BonusWheelContainer", root, new Vector3(0, 4, 75));
            var wheel = Node("Wheel", container.transform);
            for (int i = 0; i < 10; i++)
            {
                float angle = 36 * i * Mathf.Deg2Rad;
                var piece = Node($"Piece{i}", wheel.transform, new Vector3(0, 4 * (float)System.Math.Cos(angle), 4 * (float)System.Math.Sin(angle)));
                piece.Box(new Vector3(1, 1, 2), true, null, "WheelPiece");
                piece.Add<BonusWheelPiece>().Set("diamondValue", i + 1).Set("valueText", Label("Value", piece.transform, $"{i + 1}x"));
            }

            container.Add<BonusWheel>().Set("onStartSpin", data.OnStartSpin).Set("gameManager", data.GameManager)
                .Set("gameConfigs", data.Configs).Set("wheel", wheel.transform)
                .Set("rayOrigin", Node("Pointer", container.transform, new Vector3(0, 6, 0)).transform)
                .Set("directionPoint", Node("PointerTip", container.transform, new Vector3(0, 5, 0)).transform);
            finish.Set("batterySockets", Many(6, i => Node($"Socket{i}", finish.transform, new Vector3(1.5f * i - 3.75f, 2, 2)).transform).ToList())
                .Set("onFortuneFulled", data.OnFortuneFinishFulled).Set("onStartSpin", data.OnStartSpin).Set("gameConfigs", data.Configs)
                .Set("virtualCam", Node("FortuneCamera", finish.transform, active: false)).Set("bonusWheelContainer", container.transform)
                .Set("needle", Node("Needle", container.transform).Add<Rigidbody>());
        }

        private static readonly Vector3 Wide = new Vector3(10, 2, 1);

        private static GameObject Item(string name, float z, float x = 0, Vector3? size = null, string tag = null, Transform parent = null)
        {
            var item = Node(name, parent ?? root, new Vector3(x, 0, z));
            item.Box(size ?? Vector3.one, true, tag);
            return item;
        }

        private static void Collectable(float z)
        {
            var item = Item("Collectable", z, -1.5f, tag: "Collectable");
            var mesh = Node("Mesh", item.transform);
            Node("Skin9Extra", mesh.transform, active: false);
            item.Add<CollectableBattery>().Set("meshFilter", mesh.Add<MeshFilter>()).Set("meshRenderer", mesh.Add<MeshRenderer>());
        }

        private static void SpawnGate(float z, GateType type, int value)
        {
            var gate = Item($"{type}Gate", z, size: Wide);
            gate.Add<BatterySpawnGate>().Set("increaseColor", new Color(0.2f, 0.6f, 1f)).Set("decreaseColor", Color.red)
                .Set("gateImage", Picture("Image", gate.transform)).Set("gateType", type)
                .Set("valueText", Label("Value", gate.transform)).Set("baseCollider", gate.GetComponent<Collider>()).Set("value", value);
        }

        /// <summary>A slicer off the middle of the track that starts turning when the game starts.</summary>
        private static void Trap(float z, float x)
        {
            var slicer = Item("Slicer", z, x, tag: "Slicer");
            var rotation = slicer.Add<RotateTrapAnimation>();
            slicer.Add<Obstacle>().Set("onStart", Calls(rotation.Play)).Set("onGameStart", data.OnGameStart);
        }

        private static GameObject Socket(float z, float x, Transform parent = null)
        {
            var socket = Item("Socket", z, x, tag: "Socket", parent: parent);
            Node("Plug", socket.transform).Box(Vector3.one, false).enabled = false;
            return socket;
        }

        private static void Toy(float z, int sockets)
        {
            var toy = Item($"Toy{sockets}", z, size: Wide);
            var body = Node("Root", toy.transform);
            toy.Add<Toy>().Set("baseCollider", toy.GetComponent<Collider>())
                .Set("batterySockets", Many(sockets, i => Node($"Socket{i}", body.transform, new Vector3(i - sockets / 2f, 1, 0)).transform).ToList())
                .Set("cover", Node("Cover", body.transform).transform).Set("root", body.transform);
        }

        /// <summary>Two chain sockets; once both hold a battery the electric effect runs along the chain and the elevator lifts the wire's end.</summary>
        private static void ChainToy(float z)
        {
            var chain = Node("ChainToy", root, new Vector3(0, 0, z));
            var sockets = Many(2, i =>
            {
                var socket = Item($"ChainSocket{i}", 2 * i, tag: "ChainSocket", parent: chain.transform);
                Node("Plug", socket.transform).Box(Vector3.one, false).enabled = false;
                return socket.transform;
            });
            var wire = Node("Wire", chain.transform).Add<SplineComputer>();
            foreach (var point in new[] { new Vector3(0, 1, z), new Vector3(0, 3, z + 2), new Vector3(0, 5, z + 2) })
            {
                wire.SetPoint(wire.pointCount, new SplinePoint(point));
            }

            var electric = Node("ElectricFX", chain.transform, active: false).Add<SplineFollower>();
            electric.spline = wire;
            var lamp = Node("BatteryAnimation", chain.transform);
            var animation = lamp.Add<BatteryAnimation>().Set("batteryImages", Many(4, i => Node($"Battery{i + 1}", lamp.transform, active: false)));
            var elevator = Node("Elevator", chain.transform);
            var lift = Animation(elevator, DOTweenAnimation.AnimationType.LocalMove, new Vector3(0, 5, 0));
            var toy = chain.Add<ChainToy>().Set("sockets", sockets).Set("electricFX", electric).Set("gameConfigs", data.Configs)
                .Set("animations", new[] { lift })
                .Set("splineComputer", wire).Set("elevatorOrigin", Node("ElevatorOrigin", elevator.transform, new Vector3(0, 5, 2)).transform)
                .Set("onFilled", Calls(animation.Play));
            lift.onUpdate.AddPersistentListener(toy.OnUpdate);
        }

        private static T Finish<T>(float z, ScriptableObjectArchitecture.GameEvent reached) where T : Finish
        {
            var finish = Item(typeof(T).Name, z, size: Wide).Add<T>();
            finish.Set("onReachedFinish", reached);
            return finish;
        }

        private static DOTweenAnimation Animation(GameObject target, DOTweenAnimation.AnimationType type, Vector3 value, int loops = 1)
        {
            var animation = target.Add<DOTweenAnimation>();
            animation.autoPlay = false;
            animation.animationType = type;
            animation.endValueV3 = value;
            animation.isRelative = true;
            animation.duration = 1;
            animation.loops = loops;
            animation.loopType = LoopType.Yoyo;
            return animation;
        }
    }
}
