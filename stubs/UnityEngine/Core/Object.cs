// Stand-in for Unity's Object (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";
        internal bool destroyed;

        /// <summary>
        /// A destroyed object still reports its name here, while Unity throws a
        /// MissingReferenceException.
        /// </summary>
        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a), bNull = IsNull(b);
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Instantiate(original, null, false, default(Vector3), default(Quaternion));
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Instantiate(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        public static void Destroy(Object obj)
        {
            Engine.QueueDestroy(obj, 0f);
        }

        /// <summary>
        /// Any object is marked here, child or root; Unity keeps only root GameObjects, or
        /// components on them, across loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component c) go = c.gameObject;
            if (!IsNull(go)) go.kept = true;
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] found = FindObjectsOfType(type);
            return found.Length > 0 ? found[0] : null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var list = new List<Object>();
            if (type == typeof(GameObject))
            {
                foreach (GameObject go in Engine.objects)
                    if (!go.destroyed && !go.prefab && go.activeInHierarchy) list.Add(go);
            }
            else
            {
                foreach (Component c in Engine.components)
                    if (!c.destroyed && type.IsInstanceOfType(c) && !c.gameObject.prefab && c.gameObject.activeInHierarchy) list.Add(c);
            }
            Array result = Array.CreateInstance(type, list.Count);
            for (int i = 0; i < list.Count; i++) result.SetValue(list[i], i);
            return (Object[])result;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            if (!typeof(Component).IsAssignableFrom(typeof(T))) return (T[])FindObjectsOfType(typeof(T));
            var list = new List<T>();
            foreach (Component c in Engine.components)
                if (c is T t && !c.destroyed && !c.gameObject.prefab && c.gameObject.activeInHierarchy) list.Add(t);
            return list.ToArray();
        }
    }
}
