// Stand-in for Unity's player loop: lifecycle messages, coroutines, Invoke, destroys, scenes and frame stepping.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Drives the game as Unity's player loop would. The host steps it one frame at a time; the packages
    /// hang their per-frame work on its events.
    /// </summary>
    public static class EngineLoop
    {
        private const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        private static readonly List<CoroutineState> coroutines = new List<CoroutineState>();
        private static readonly List<(MonoBehaviour owner, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        private static readonly List<(Object target, double due)> destroys = new List<(Object, double)>();
        private static readonly List<(string scene, LoadSceneMode mode, AsyncOperation operation)> pendingLoads = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static int deferActivation;

        internal static double time;
        internal static double fixedTime;
        internal static float deltaTime;
        internal static bool inFixedStep;
        internal static int frameCount;

        /// <summary>The fixed length of one frame, so runs repeat exactly.</summary>
        public static float FrameLength { get; set; } = 1f / 60f;

        /// <summary>Input and touch packages read the host's input here, after the fixed steps and before Update.</summary>
        public static event Action BeforeUpdate;

        /// <summary>Runs in each fixed step after the scripts' FixedUpdate.</summary>
        public static event Action FixedStep;

        /// <summary>Runs each frame after the scripts' Update (timers, tweens, streams).</summary>
        public static event Action Update;

        /// <summary>Runs when the engine is reset, so packages can drop their static state.</summary>
        public static event Action Resetting;

        /// <summary>Drops every object, scene, timer and static state: a fresh start of the program.</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var component in objects.SelectMany(go => go.components))
            {
                component.isDestroyed = true;
            }

            objects.ForEach(go => go.isDestroyed = true);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            pendingLoads.Clear();
            deferActivation = 0;
            time = fixedTime = 0;
            deltaTime = 0;
            frameCount = 0;
            Time.timeScale = 1;
            Input.Clear();
        }

        /// <summary>Runs every [RuntimeInitializeOnLoadMethod] of the given assembly once, as Unity does at start.</summary>
        public static void RunInitializeOnLoadMethods(Assembly assembly)
        {
            foreach (var method in assembly.GetTypes()
                         .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                         .Where(m => m.GetCustomAttribute<RuntimeInitializeOnLoadMethodAttribute>() != null))
            {
                Call(() => method.Invoke(null, null));
            }
        }

        /// <summary>One frame: scene loads, Start, fixed steps with physics, input, Update, coroutines, end of frame, destroys.</summary>
        public static void Step()
        {
            frameCount++;
            deltaTime = FrameLength * Time.timeScale;
            time += deltaTime;
            ProcessLoads();
            RunStarts();

            while (fixedTime + Time.fixedDeltaTime <= time + 1e-6)
            {
                fixedTime += Time.fixedDeltaTime;
                inFixedStep = true;
                Broadcast("FixedUpdate");
                Call(() => FixedStep?.Invoke());
                Physics.Simulate();
                inFixedStep = false;
            }

            Call(() => BeforeUpdate?.Invoke());
            Input.SendMouseDown();
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines(false);
            Call(() => Update?.Invoke());
            Broadcast("LateUpdate");
            // Each behaviour gets OnGUI once per frame here; Unity calls it at least twice a
            // frame, for the layout and repaint events, and again for each input event.
            Broadcast("OnGUI");
            RunCoroutines(true);
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Steps frames until the given game-clock seconds have passed (unscaled).</summary>
        public static void Run(float seconds)
        {
            for (int i = 0, frames = (int)Math.Round(seconds / FrameLength); i < frames; i++)
            {
                Step();
            }
        }

        /// <summary>Sends a message to every active object's scripts, e.g. OnApplicationPause.</summary>
        public static void BroadcastAll(string message, params object[] args)
        {
            foreach (var behaviour in Behaviours().Where(b => b.gameObject.activeInHierarchy))
            {
                Send(behaviour, message, args);
            }
        }

        internal static void Register(GameObject go) => objects.Add(go);

        internal static List<GameObject> AllObjects() => objects.Where(go => !go.isDestroyed).ToList();

        private static IEnumerable<Behaviour> Behaviours() =>
            AllObjects().SelectMany(go => go.components.ToArray()).OfType<Behaviour>();

        private static void Broadcast(string message)
        {
            foreach (var behaviour in Behaviours())
            {
                if (behaviour.started && behaviour.isActiveAndEnabled && !behaviour.isDestroyed)
                {
                    Send(behaviour, message);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (var behaviour in Behaviours())
            {
                if (!behaviour.started && behaviour.awoken && behaviour.isActiveAndEnabled && !behaviour.isDestroyed)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        /// <summary>
        /// Calls a message found by name on the target's class or its bases, public or private, the most
        /// derived first. An exception is logged and the frame goes on.
        /// </summary>
        public static bool Send(object target, string message, params object[] args)
        {
            var key = (target.GetType(), message, args.Length);
            if (!messages.TryGetValue(key, out var method))
            {
                for (var type = target.GetType(); type != null && method == null; type = type.BaseType)
                {
                    method = type.GetMethods(AnyInstance).FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                }

                messages[key] = method;
            }

            if (method == null)
            {
                return false;
            }

            Call(() => method.Invoke(target, args));
            return true;
        }

        /// <summary>Runs script code; an exception is logged, as Unity does, and the frame goes on.</summary>
        public static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is Behaviour behaviour && deferActivation == 0 && component.gameObject.activeInHierarchy)
            {
                Activate(behaviour);
            }
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (deferActivation > 0 || !behaviour.gameObject.activeInHierarchy)
            {
                return;
            }

            if (behaviour.enabled)
            {
                Activate(behaviour);
            }
            else
            {
                Deactivate(behaviour);
            }
        }

        internal static void ChangeActivation(GameObject go, bool active)
        {
            if (deferActivation > 0)
            {
                return;
            }

            foreach (var behaviour in ActiveSubtree(go).SelectMany(g => g.components.ToArray()).OfType<Behaviour>().ToList())
            {
                if (active)
                {
                    Activate(behaviour);
                }
                else
                {
                    Deactivate(behaviour);
                    if (behaviour is MonoBehaviour mono)
                    {
                        StopCoroutines(mono);
                    }
                }
            }
        }

        /// <summary>The object and the descendants whose own active flags are set.</summary>
        private static IEnumerable<GameObject> ActiveSubtree(GameObject go)
        {
            yield return go;
            foreach (var child in go.transform.children.ToArray().Where(c => c.gameObject.activeSelf))
            {
                foreach (var descendant in ActiveSubtree(child.gameObject))
                {
                    yield return descendant;
                }
            }
        }

        private static void Activate(Behaviour behaviour)
        {
            if (!behaviour.awoken && behaviour.gameObject.activeInHierarchy && !behaviour.isDestroyed)
            {
                behaviour.awoken = true;
                SerializedDefaults.FillDefaults(behaviour);
                Send(behaviour, "Awake");
            }

            if (behaviour.awoken && behaviour.enabled && !behaviour.enableCalled && behaviour.gameObject.activeInHierarchy && !behaviour.isDestroyed)
            {
                behaviour.enableCalled = true;
                Send(behaviour, "OnEnable");
            }
        }

        private static void Deactivate(Behaviour behaviour)
        {
            if (behaviour.enableCalled)
            {
                behaviour.enableCalled = false;
                Send(behaviour, "OnDisable");
            }
        }

        internal static void ScheduleDestroy(Object target, float delay) => destroys.Add((target, time + delay));

        private static void RunDestroys()
        {
            foreach (var entry in destroys.Where(d => d.due <= time + 1e-6).ToList())
            {
                destroys.Remove(entry);
                DestroyNow(entry.target);
            }
        }

        internal static void DestroyNow(Object target)
        {
            if (!target)
            {
                return;
            }

            if (target is GameObject go)
            {
                if (go.activeInHierarchy)
                {
                    ChangeActivation(go, false);
                }

                foreach (var t in go.transform.Subtree().Reverse().ToList())
                {
                    foreach (var component in t.gameObject.components.ToList())
                    {
                        Dispose(component);
                    }

                    t.gameObject.isDestroyed = true;
                }

                go.transform.parent?.children.Remove(go.transform);
                objects.RemoveAll(o => o.isDestroyed);
            }
            else if (target is Component component)
            {
                if (component is Behaviour behaviour)
                {
                    Deactivate(behaviour);
                }

                Dispose(component);
                component.gameObject.components.Remove(component);
            }
            else
            {
                target.isDestroyed = true;
            }
        }

        private static void Dispose(Component component)
        {
            if (component is Behaviour behaviour && behaviour.awoken)
            {
                Send(behaviour, "OnDestroy");
            }

            if (component is MonoBehaviour mono)
            {
                StopCoroutines(mono);
                invokes.RemoveAll(i => i.owner == (object)mono);
            }

            component.isDestroyed = true;
        }

        internal static void ScheduleInvoke(MonoBehaviour owner, string method, float delay) => invokes.Add((owner, method, time + delay));

        private static void RunInvokes()
        {
            foreach (var entry in invokes.Where(i => i.due <= time + 1e-6).ToList())
            {
                invokes.Remove(entry);
                if (entry.owner)
                {
                    Send(entry.owner, entry.method);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var state = new CoroutineState { Owner = owner, Routine = routine };
            coroutines.Add(state);
            Advance(state);
            return new Coroutine();
        }

        internal static void StopCoroutines(MonoBehaviour owner) => coroutines.RemoveAll(c => c.Owner == (object)owner);

        private static void Advance(CoroutineState state)
        {
            bool more = false;
            state.LastFrame = frameCount;
            Call(() => more = state.Routine.MoveNext());
            if (!more)
            {
                coroutines.Remove(state);
                return;
            }

            // Anything yielded other than WaitForSeconds or WaitForEndOfFrame only resumes the
            // routine on the next frame here. Yielding another coroutine or a nested enumerator
            // does not wait for it to finish, as it does in Unity.
            var yielded = state.Routine.Current;
            state.AtEndOfFrame = yielded is WaitForEndOfFrame;
            state.ResumeAt = yielded is WaitForSeconds wait ? time + wait.Seconds : 0;
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var state in coroutines.ToList())
            {
                if (coroutines.Contains(state) && state.AtEndOfFrame == endOfFrame && state.ResumeAt <= time + 1e-6 &&
                    (endOfFrame || state.LastFrame < frameCount))
                {
                    Advance(state);
                }
            }
        }

        internal static AsyncOperation QueueLoad(string scene, LoadSceneMode mode)
        {
            if (!SceneManager.Builders.ContainsKey(scene))
            {
                Debug.LogError($"Scene '{scene}' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }

            var operation = new AsyncOperation();
            pendingLoads.Add((scene, mode, operation));
            return operation;
        }

        private static void ProcessLoads()
        {
            while (pendingLoads.Count > 0)
            {
                var (scene, mode, operation) = pendingLoads[0];
                pendingLoads.RemoveAt(0);
                Load(scene, mode);
                operation.Complete();
            }
        }

        /// <summary>Builds a scene now: the builder's objects get Awake and OnEnable once all of them exist.</summary>
        public static void Load(string scene, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var root in AllObjects().Where(go => go.transform.parent == null && !go.persistent))
                {
                    DestroyNow(root);
                }

                destroys.RemoveAll(d => !d.target);
            }

            int first = objects.Count;
            Deferred(() => Call(SceneManager.Builders[scene]));

            foreach (var root in objects.Skip(first).Where(go => go.transform.parent == null).ToList())
            {
                if (root.activeInHierarchy)
                {
                    ChangeActivation(root, true);
                }
            }
        }

        /// <summary>Runs code that builds objects; their Awake and OnEnable wait until the caller activates them.</summary>
        internal static void Deferred(Action build)
        {
            deferActivation++;
            try
            {
                build();
            }
            finally
            {
                deferActivation--;
            }
        }

        private class CoroutineState
        {
            public MonoBehaviour Owner;
            public IEnumerator Routine;
            public bool AtEndOfFrame;
            public double ResumeAt;
            public int LastFrame;
        }
    }

    public sealed class Coroutine
    {
    }

    public sealed class WaitForSeconds
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class AsyncOperation
    {
        public bool isDone { get; private set; }
        /// <summary>
        /// A handler added after Complete has run is never called here; Unity calls a handler
        /// registered on an operation that is already done straight away.
        /// </summary>
        public event Action<AsyncOperation> completed;

        internal void Complete()
        {
            isDone = true;
            completed?.Invoke(this);
        }
    }

    public static class Time
    {
        public static float time => (float)EngineLoop.time;
        public static float deltaTime => EngineLoop.inFixedStep ? fixedDeltaTime : EngineLoop.deltaTime;
        /// <summary>
        /// Fixed at 0.02 and read-only here; in Unity 0.02 is only the default, and scripts can set
        /// fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount => EngineLoop.frameCount;
    }

    /// <summary>
    /// RunInitializeOnLoadMethods runs every marked method in one pass. Unity's attribute also
    /// takes a load type that decides whether a method runs before or after the first scene loads,
    /// and this stub attribute has none.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class RuntimeInitializeOnLoadMethodAttribute : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public class SceneManager
    {
        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

        /// <summary>For the host: a scene is the code that builds it, as the scene file would.</summary>
        public static void Register(string sceneName, Action build) => Builders[sceneName] = build;

        /// <summary>Loads in the next frame, as Unity does; an unknown name logs an error.</summary>
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode) => EngineLoop.QueueLoad(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => EngineLoop.QueueLoad(sceneName, mode);
    }
}
