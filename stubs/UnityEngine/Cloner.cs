// Object.Instantiate for the engine stand-in (no Unity type): a deep copy of a GameObject tree with its
// components, copying what Unity serializes and pointing references inside the tree at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                sourceRoot = sourceComponent.gameObject;
            }
            if (sourceRoot == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Engine.Build(() =>
            {
                GameObject root = CopyTree(sourceRoot, null, map);
                root.name = sourceRoot.name + "(Clone)";
                foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component && !(pair.Key is Transform))
                    {
                        CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                    }
                }
                root.transform.localPosition = position ?? sourceRoot.transform.position;
                root.transform.localRotation = rotation ?? sourceRoot.transform.rotation;
                root.transform.localScale = sourceRoot.transform.localScale;
                return root;
            });
            return sourceComponent != null ? (Object)map[sourceComponent] : copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.isStatic = source.isStatic;
            go.activeSelfFlag = source.activeSelfFlag;
            map[source] = go;
            map[source.transform] = go.transform;
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                {
                    map[c] = Engine.CreateComponent(go, c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        static bool IsEngineType(Type type)
        {
            return type.Namespace == "UnityEngine" || (type.Namespace != null && type.Namespace.StartsWith("UnityEngine."));
        }

        static void CopyFields(object source, object target, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (t == typeof(Component) || f.IsInitOnly || f.IsLiteral)
                    {
                        continue;
                    }
                    if (t == typeof(MonoBehaviour) || (t == typeof(Behaviour) && f.Name != "enabledFlag"))
                    {
                        continue;
                    }
                    if (!engine && !IsSerialized(f))
                    {
                        continue;
                    }
                    object value = f.GetValue(source);
                    object copied;
                    if (TryCopyValue(value, f.FieldType, engine, map, 0, out copied))
                    {
                        f.SetValue(target, copied);
                    }
                }
            }
        }

        /// <summary>Unity's serializer gives the serialized fields of a script loaded with a scene or a prefab
        /// their empty values: "" for a string, an empty array or list, a new instance of a serializable class
        /// (AnimationCurve too). A script added at run time keeps the values its constructor gives.</summary>
        internal static void FillSerializedDefaults(Component c)
        {
            for (Type t = c.GetType(); t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(InstanceFields))
                {
                    if (f.IsInitOnly || !IsSerialized(f) || f.GetValue(c) != null || typeof(Object).IsAssignableFrom(f.FieldType))
                    {
                        continue;
                    }
                    Type type = f.FieldType;
                    if (type == typeof(string))
                    {
                        f.SetValue(c, "");
                    }
                    else if (type.IsArray)
                    {
                        f.SetValue(c, Array.CreateInstance(type.GetElementType(), 0));
                    }
                    else if ((type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                        || (type.IsClass && !type.IsAbstract && (IsEngineType(type) || type.IsDefined(typeof(SerializableAttribute), false))
                            && type.GetConstructor(Type.EmptyTypes) != null))
                    {
                        f.SetValue(c, Activator.CreateInstance(type));
                    }
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializableType(f.FieldType, true))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        /// <summary>Unity serializes no delegates, no multi-dimensional arrays and no collections of collections.</summary>
        static bool IsSerializableType(Type type, bool allowCollection)
        {
            if (typeof(Delegate).IsAssignableFrom(type))
            {
                return false;
            }
            if (type.IsArray)
            {
                return allowCollection && type.GetArrayRank() == 1 && IsSerializableType(type.GetElementType(), false);
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return allowCollection && IsSerializableType(type.GetGenericArguments()[0], false);
            }
            return !type.IsGenericType || type.IsValueType;
        }

        static bool TryCopyValue(object value, Type declared, bool engine, Dictionary<object, object> map, int depth, out object copied)
        {
            copied = value;
            if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum)
            {
                return true;
            }
            Object unityObject = value as Object;
            if (unityObject != null)
            {
                object mapped;
                if (map.TryGetValue(unityObject, out mapped))
                {
                    copied = mapped;
                }
                return true;
            }
            if (depth > 8)
            {
                return engine;
            }
            // The copy takes the value's own type rather than the declared one, so a
            // serializable-class field holding a subclass keeps that subclass and its fields;
            // Unity's serializer writes such a field by its declared type, so there the clone gets
            // an instance of the declared class.
            Type type = value.GetType();
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                Array source = (Array)value;
                Array array = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object element;
                    if (TryCopyValue(source.GetValue(i), type.GetElementType(), engine, map, depth + 1, out element))
                    {
                        array.SetValue(element, i);
                    }
                }
                copied = array;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList source = (IList)value;
                IList list = (IList)Activator.CreateInstance(type);
                Type elementType = type.GetGenericArguments()[0];
                foreach (object item in source)
                {
                    object element;
                    if (TryCopyValue(item, elementType, engine, map, depth + 1, out element))
                    {
                        list.Add(element);
                    }
                }
                copied = list;
                return true;
            }
            if (type.IsValueType)
            {
                return true;
            }
            if (engine || IsEngineType(type) || type.IsDefined(typeof(SerializableAttribute), false))
            {
                if (typeof(Delegate).IsAssignableFrom(type) || !(IsEngineType(type) || type.IsDefined(typeof(SerializableAttribute), false)))
                {
                    return engine;
                }
                object instance = type.GetConstructor(InstanceFields & ~BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    bool engineType = IsEngineType(t);
                    foreach (FieldInfo f in t.GetFields(InstanceFields))
                    {
                        if (!engineType && !IsSerialized(f))
                        {
                            continue;
                        }
                        object element;
                        if (TryCopyValue(f.GetValue(value), f.FieldType, engineType, map, depth + 1, out element))
                        {
                            f.SetValue(instance, element);
                        }
                    }
                }
                copied = instance;
                return true;
            }
            return false;
        }
    }
}
