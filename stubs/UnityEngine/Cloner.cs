// Stand-in for Unity's Instantiate: copies a hierarchy with its components' serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly object Skip = new object();

        /// <summary>
        /// Copies the hierarchy; references to objects inside it point into the copy. Scripts keep their
        /// public and [SerializeField] fields, engine components all their state. Awake and OnEnable follow
        /// once the copy is whole.
        /// </summary>
        public static GameObject Clone(GameObject source, Transform parent, Vector3? position = null, Quaternion? rotation = null)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            EngineLoop.Deferred(() =>
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToList().Where(p => p.Key is Component && !(p.Key is Transform)))
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }

                copy.transform.SetParent(parent, false);
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
            });
            if (copy.activeInHierarchy)
            {
                EngineLoop.ChangeActivation(copy, true);
            }

            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            // The copy keeps the source's name unchanged; Unity's Instantiate adds "(Clone)" to
            // the name of the copied root, though not to its children.
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0])
            {
                tag = source.tag,
                layer = source.layer
            };
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (var component in source.components.Where(c => !(c is Transform) && !c.isDestroyed))
            {
                var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(clone);
                map[component] = clone;
            }

            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            }

            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour behaviour)
            {
                ((Behaviour)to).enabled = behaviour.enabled;
            }

            for (var type = from.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                bool engineType = type.Assembly == typeof(Cloner).Assembly;
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType || Serialized(field))
                    {
                        var value = CloneValue(field.GetValue(from), map);
                        if (value != Skip)
                        {
                            field.SetValue(to, value);
                        }
                    }
                }
            }
        }

        private static bool Serialized(FieldInfo field) =>
            (field.IsPublic || field.GetCustomAttribute<SerializeField>() != null) && !field.IsInitOnly &&
            !field.IsNotSerialized && !field.IsLiteral;

        private static object CloneValue(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object unityObject:
                    return map.TryGetValue(unityObject, out var mapped) ? mapped : unityObject;
                case string _:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                    {
                        copy.SetValue(CloneValue(array.GetValue(i), map), i);
                    }

                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list)
                    {
                        newList.Add(CloneValue(item, map));
                    }

                    return newList;
            }

            var type = value.GetType();
            if (type.IsValueType)
            {
                return value;
            }

            if (!type.IsSerializable || typeof(Delegate).IsAssignableFrom(type))
            {
                return Skip;
            }

            var instance = Activator.CreateInstance(type, true);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Serialized))
                {
                    var fieldValue = CloneValue(field.GetValue(value), map);
                    if (fieldValue != Skip)
                    {
                        field.SetValue(instance, fieldValue);
                    }
                }
            }

            return instance;
        }
    }
}

namespace UnityEngine
{
    /// <summary>What Unity's loader gives a script's serialized fields that hold nothing: "", empty arrays and lists, new serializable objects.</summary>
    internal static class SerializedDefaults
    {
        public static void FillDefaults(object target, int depth = 0)
        {
            if (depth > 7)
            {
                return;
            }

            for (var type = target.GetType(); type != null && type.Assembly != typeof(SerializedDefaults).Assembly; type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.IsNotSerialized ||
                        field.GetValue(target) != null)
                    {
                        continue;
                    }

                    var fieldType = field.FieldType;
                    if (fieldType == typeof(string))
                    {
                        field.SetValue(target, "");
                    }
                    else if (fieldType.IsArray)
                    {
                        field.SetValue(target, Array.CreateInstance(fieldType.GetElementType(), 0));
                    }
                    else if (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        field.SetValue(target, Activator.CreateInstance(fieldType));
                    }
                    else if (fieldType.IsClass && fieldType.IsSerializable && !typeof(Object).IsAssignableFrom(fieldType) &&
                             !typeof(Delegate).IsAssignableFrom(fieldType) && fieldType.GetConstructor(Type.EmptyTypes) != null)
                    {
                        var value = Activator.CreateInstance(fieldType);
                        FillDefaults(value, depth + 1);
                        field.SetValue(target, value);
                    }
                }
            }
        }
    }
}
