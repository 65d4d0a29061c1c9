// Stand-in for Unity's GameObject (UnityEngine), written for this project's scripts.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;
        internal bool prefab, asleep, dying, kept;
        private string tagField = "Untagged";
        /// <summary>
        /// Any int is kept here; Unity takes only layers 0 to 31.
        /// </summary>
        public int layer;
        public bool isStatic;

        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            asleep = Engine.building;
            Engine.objects.Add(this);
            Type transformType = typeof(Transform);
            foreach (Type t in components)
                if (typeof(Transform).IsAssignableFrom(t)) transformType = t;
            transform = (Transform)Activator.CreateInstance(transformType, true);
            Attach(transform);
            foreach (Type t in components)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }

        internal void Attach(Component c)
        {
            c.gameObjectField = this;
            c.messages = Engine.MessagesOf(c.GetType());
            components.Add(c);
            Engine.components.Add(c);
        }

        /// <summary>
        /// Any string is stored here; Unity throws a UnityException for a tag that is not defined.
        /// </summary>
        public string tag
        {
            get { return tagField; }
            set { tagField = value; }
        }

        public bool CompareTag(string tag)
        {
            return tagField == tag;
        }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; !ReferenceEquals(t, null); t = t.parentField)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            activeSelfField = value;
            Engine.SyncTree(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                // Only the first type of each RequireComponent is added here; Unity's attribute
                // can name up to three.
                Type t = req.m_Type0;
                if (!t.IsAbstract && !typeof(Transform).IsAssignableFrom(t) && GetComponent(t) == null) AddComponent(t);
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            Engine.Sync(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T t && !c.destroyed) return t;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(this, includeInactive, list, false);
            return list.ToArray();
        }

        static bool CollectInChildren<T>(GameObject go, bool includeInactive, List<T> into, bool firstOnly)
        {
            if (includeInactive || go.activeInHierarchy)
            {
                foreach (Component c in go.components)
                {
                    if (!(c is T t) || c.destroyed) continue;
                    into.Add(t);
                    if (firstOnly) return true;
                }
            }
            foreach (Transform child in go.transform.children)
                if (CollectInChildren(child.gameObject, includeInactive, into, firstOnly) && firstOnly) return true;
            return false;
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.parentField)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        internal void SendMessageToComponents(string methodName, object arg)
        {
            Engine.Send(this, methodName, arg);
        }

        /// <summary>
        /// Only exact names match here; Unity also treats a name with '/' as a path down the
        /// hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && !go.prefab && go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// An undefined tag gives null here, and an empty array in FindGameObjectsWithTag; Unity
        /// throws a UnityException.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && !go.prefab && go.tagField == tag && go.activeInHierarchy) return go;
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.objects)
                if (!go.destroyed && !go.prefab && go.tagField == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
