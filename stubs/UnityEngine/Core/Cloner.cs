// Stand-in for Unity's Instantiate and its field serialization (UnityEngine), written for this project's scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> plainCache = new Dictionary<Type, bool>();

        internal static Object Instantiate(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject root = CloneTree(source, map, made);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            Transform t = root.transform;
            if (!placed && ReferenceEquals(parent, null))
            {
                position = source.transform.position;
                rotation = source.transform.rotation;
                placed = true;
            }
            if (!ReferenceEquals(parent, null)) t.SetParent(parent, placed);
            if (placed)
            {
                t.position = position;
                t.rotation = rotation;
            }
            foreach (GameObject go in made)
            {
                go.asleep = Engine.building;
                if (!go.asleep) Engine.SyncObject(go);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map, List<GameObject> made)
        {
            var copy = new GameObject(source.name, source.transform.GetType());
            copy.asleep = true;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.isStatic = source.isStatic;
            copy.activeSelfField = source.activeSelfField;
            made.Add(copy);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = CloneTree(child.gameObject, map, made);
                cc.transform.parentField = copy.transform;
                copy.transform.children.Add(cc.transform);
            }
            return copy;
        }

        static void CopyFields(Component source, Component target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
            if (source is Behaviour b) ((Behaviour)target).enabledField = b.enabledField;
        }

        // Fields that a copy carries: every field of a stand-in type, the serialized ones of a project type.
        static FieldInfo[] FieldsOf(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(Flags))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (t.Assembly == stubs || ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && IsSerializable(f.FieldType)))
                        list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsGenericType) return false;
            return IsOwnData(t);
        }

        // Plain data classes and structs of the stand-ins, or [Serializable] ones of the project.
        static bool IsOwnData(Type t)
        {
            return t.Assembly == stubs || (t.IsDefined(typeof(SerializableAttribute), false) && !t.Assembly.GetName().Name.StartsWith("System") && t.Assembly != typeof(object).Assembly);
        }

        static object CopyValue(object value, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy. Unity's serializer instead gives a null field
            // of a [Serializable] custom class a new instance when it copies.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            // The copy takes the value's runtime type, so a derived object held in a field of a
            // base [Serializable] class stays derived. Unity's serializer, without
            // SerializeReference, copies it as the declared type and drops the derived part.
            Type t = value.GetType();
            if (value is Delegate d)
                return d.Target is Object target && map.TryGetValue(target, out object newTarget) && d.GetInvocationList().Length == 1
                    ? Delegate.CreateDelegate(t, newTarget, d.Method) : d;
            if (IsPlain(t) || depth > 10) return value;
            if (value is Array array)
            {
                if (array.Rank != 1) return array.Clone();
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) copy.Add(CopyValue(item, map, depth + 1));
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                var copy = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in (IDictionary)value) copy[CopyValue(e.Key, map, depth + 1)] = CopyValue(e.Value, map, depth + 1);
                return copy;
            }
            if (!IsOwnData(t)) return value;
            object result = t.IsValueType ? RuntimeHelpers.GetObjectValue(value) : New(t);
            foreach (FieldInfo f in FieldsOf(t))
                f.SetValue(result, CopyValue(f.GetValue(value), map, depth + 1));
            return result;
        }

        static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }

        // Values that copy as they are: primitives, enums, strings and structs made only of those.
        static bool IsPlain(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (!t.IsValueType) return false;
            if (plainCache.TryGetValue(t, out bool plain)) return plain;
            plainCache[t] = true;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!IsPlain(f.FieldType)) plain = false;
            return plainCache[t] = plain;
        }
    }
}
