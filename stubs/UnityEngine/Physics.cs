// Stand-in for Unity physics: box colliders with trigger messages, raycasts, layers; rigidbodies record forces only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>The world-space box that bounds the collider.</summary>
        internal virtual (Vector3 min, Vector3 max) Bounds()
        {
            var p = transform.position;
            return (p, p);
        }

        internal bool Live => enabled && !isDestroyed && gameObject.activeInHierarchy;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        /// <summary>
        /// This stub widens a rotated box to the world-axis box around its eight corners, so it
        /// reaches further than in Unity, which tests the rotated box itself.
        /// </summary>
        internal override (Vector3 min, Vector3 max) Bounds()
        {
            var min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            var max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                var world = transform.TransformPoint(corner);
                min = new Vector3(Math.Min(min.x, world.x), Math.Min(min.y, world.y), Math.Min(min.z, world.z));
                max = new Vector3(Math.Max(max.x, world.x), Math.Max(max.y, world.y), Math.Max(max.z, world.z));
            }

            return (min, max);
        }
    }

    /// <summary>Keeps its settings and records the forces added; it moves no body.</summary>
    public sealed class Rigidbody : Component
    {
        public readonly List<Vector3> forces = new List<Vector3>();
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public float drag { get; set; }
        public Vector3 position => transform.position;
        public Quaternion rotation => transform.rotation;
        public void AddForce(Vector3 force) => forces.Add(force);
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct LayerMask
    {
        /// <summary>The game's layers: Unity's built-in ones, then the project's own from 6 on.</summary>
        private static readonly string[] names =
            { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Battery", "Wall", "TurnWall", "Ramp", "WheelPiece", "Station" };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static int GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, layer) => mask | 1 << layer);
    }

    public static class Physics
    {
        private static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();
        private static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static Physics()
        {
            EngineLoop.Resetting += () =>
            {
                ignoredLayers.Clear();
                touching.Clear();
            };
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
            ignoredLayers.Add((layer1, layer2));
            ignoredLayers.Add((layer2, layer1));
        }

        private static List<Collider> LiveColliders() =>
            EngineLoop.AllObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Collider>()).Where(c => c.Live).ToList();

        /// <summary>
        /// One fixed step: trigger messages for boxes that start to overlap, stay overlapping or part, when one
        /// of the two is a trigger and one side has a Rigidbody.
        /// </summary>
        internal static void Simulate()
        {
            var colliders = LiveColliders();
            var bounds = colliders.ToDictionary(c => c, c => c.Bounds());
            var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!(a.isTrigger || b.isTrigger) || (bodies[a] is null && bodies[b] is null) ||
                        (object)bodies[a] == bodies[b] || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)))
                    {
                        continue;
                    }

                    var (minA, maxA) = bounds[a];
                    var (minB, maxB) = bounds[b];
                    if (minA.x <= maxB.x && maxA.x >= minB.x && minA.y <= maxB.y && maxA.y >= minB.y && minA.z <= maxB.z && maxA.z >= minB.z)
                    {
                        now.Add((a, b));
                    }
                }
            }

            foreach (var pair in now)
            {
                Notify(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
            }

            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live))
            {
                Notify(pair, "OnTriggerExit");
            }

            touching = now;
        }

        private static void Notify((Collider a, Collider b) pair, string message)
        {
            Deliver(pair.a, pair.b, message);
            Deliver(pair.b, pair.a, message);
        }

        /// <summary>Sends to the collider's object and to its Rigidbody's object when that is another one.</summary>
        private static void Deliver(Collider self, Collider other, string message)
        {
            if (!self.Live || !other.Live)
            {
                return;
            }

            var targets = new List<GameObject> { self.gameObject };
            var body = self.attachedRigidbody;
            if (body != null && body.gameObject != self.gameObject)
            {
                targets.Add(body.gameObject);
            }

            foreach (var behaviour in targets.SelectMany(go => go.GetComponents<Behaviour>()))
            {
                EngineLoop.Send(behaviour, message, other);
            }
        }

        /// <summary>The nearest enabled collider on the mask that the ray meets within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var collider in LiveColliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                var (min, max) = collider.Bounds();
                if (Intersect(ray, min, max, out float distance) && distance <= best)
                {
                    best = distance;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = collider };
                }
            }

            return found;
        }

        private static bool Intersect(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            // Starting near at 0 means a ray whose origin is inside a box hits it at distance 0.
            // Unity's raycasts skip colliders that contain the origin.
            float near = 0, far = float.PositiveInfinity;
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] low = { min.x, min.y, min.z };
            float[] high = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(direction[axis]) < 1e-8f)
                {
                    if (origin[axis] < low[axis] || origin[axis] > high[axis])
                    {
                        distance = 0;
                        return false;
                    }

                    continue;
                }

                float t1 = (low[axis] - origin[axis]) / direction[axis];
                float t2 = (high[axis] - origin[axis]) / direction[axis];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }

            distance = near;
            return near <= far;
        }
    }
}
