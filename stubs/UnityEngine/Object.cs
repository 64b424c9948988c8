// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// This stub looks only at components on scene objects, so a GameObject or ScriptableObject
    /// type gives null here. Unity finds any loaded Object of the type.
    /// </summary>
    public class Object
    {
        private string objectName = "";
        internal bool isDestroyed;

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>A destroyed object converts to false, as in Unity.</summary>
        public static implicit operator bool(Object exists) => !(exists is null) && !exists.isDestroyed;

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = x, yAlive = y;
            if (!xAlive || !yAlive)
            {
                return xAlive == yAlive;
            }

            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public override bool Equals(object other) => other is Object o ? this == o : other is null && !this;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => $"{name} ({GetType().Name})";

        public static void Destroy(Object obj) => Destroy(obj, 0);

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                EngineLoop.ScheduleDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                go.transform.root.gameObject.persistent = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectOfType<T>(false);

        public static T FindObjectOfType<T>(bool includeInactive) where T : Object =>
            EngineLoop.AllObjects()
                .Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.components)
                .OfType<T>()
                .FirstOrDefault();

        public static T Instantiate<T>(T original) where T : Object => Instantiate(original, null);

        /// <summary>
        /// This stub throws for a ScriptableObject original, because the cast to Component gives
        /// null. Unity clones any Object, ScriptableObjects included.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var copy = Cloner.Clone(source, parent);
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf((Component)(object)original)] as T;
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object
        {
            var source = original as GameObject ?? (original as Component).gameObject;
            var copy = Cloner.Clone(source, parent, position, rotation);
            return original is GameObject ? copy as T : copy.components[source.components.IndexOf((Component)(object)original)] as T;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool persistent;
        private bool activeSelfField = true;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            Attach(transform);
            EngineLoop.Register(this);
            foreach (var type in components.Where(t => !typeof(Transform).IsAssignableFrom(t)))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public bool activeSelf => activeSelfField;

        public bool activeInHierarchy =>
            activeSelfField && !isDestroyed && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// In this stub a tag that is not defined just compares unequal. Unity reports an error for
        /// it.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => EngineLoop.AllObjects().FirstOrDefault(go => go.activeInHierarchy && go.name == name);

        public void SetActive(bool value)
        {
            if (value == activeSelfField)
            {
                return;
            }

            bool wasActive = activeInHierarchy;
            activeSelfField = value;
            if (wasActive != activeInHierarchy)
            {
                EngineLoop.ChangeActivation(this, !wasActive);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            EngineLoop.ComponentAdded(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.owner = this;
            components.Add(component);
        }

        public T GetComponent<T>() => components.Where(c => !c.isDestroyed).OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.Where(c => !c.isDestroyed).OfType<T>().ToArray();

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }

            return default;
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            transform.Subtree().Select(t => t.gameObject)
                .Where(go => includeInactive || go.activeInHierarchy)
                .SelectMany(go => go.GetComponents<T>())
                .ToArray();
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => owner.transform;

        public string tag
        {
            get => owner.tag;
            set => owner.tag = value;
        }

        public override string name
        {
            get => owner.name;
            set => owner.name = value;
        }

        public bool CompareTag(string tag) => owner.tag == tag;
        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => owner.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool enabledField = true;
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        public bool enabled
        {
            get => enabledField;
            set
            {
                if (enabledField != value)
                {
                    enabledField = value;
                    EngineLoop.EnabledChanged(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledField && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine);
        public void Invoke(string methodName, float time) => EngineLoop.ScheduleInvoke(this, methodName, time);
    }

    public class ScriptableObject : Object
    {
        /// <summary>Creates the asset and sends Awake and OnEnable at once, as Unity does.</summary>
        public static T CreateInstance<T>() where T : ScriptableObject => CreateAsset<T>(null);

        /// <summary>
        /// For the host: sets the asset's fields before its Awake and OnEnable, as loading a saved asset does.
        /// </summary>
        public static T CreateAsset<T>(Action<T> setFields) where T : ScriptableObject
        {
            var asset = (T)Activator.CreateInstance(typeof(T), true);
            // This stub names the asset after its type. Unity leaves a new instance's name empty.
            asset.name = typeof(T).Name;
            setFields?.Invoke(asset);
            SerializedDefaults.FillDefaults(asset);
            EngineLoop.Send(asset, "Awake");
            EngineLoop.Send(asset, "OnEnable");
            return asset;
        }
    }
}
