// Stand-in for Unity's Component and Behaviour (UnityEngine), written for this project's scripts.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject gameObjectField;
        internal Engine.Messages messages;
        internal bool awoken, running, started;
        internal int epoch;

        public GameObject gameObject
        {
            // A destroyed component still returns its object here. In Unity, reading gameObject
            // from a destroyed component throws MissingReferenceException.
            get { return gameObjectField; }
        }

        public Transform transform
        {
            get { return gameObjectField.transform; }
        }

        public override string name
        {
            get { return gameObjectField.name; }
            set { gameObjectField.name = value; }
        }

        public bool CompareTag(string tag)
        {
            return gameObjectField.CompareTag(tag);
        }

        public T GetComponent<T>()
        {
            return gameObjectField.GetComponent<T>();
        }

        public Component GetComponent(System.Type type)
        {
            return gameObjectField.GetComponent(type);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObjectField.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObjectField.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectField.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                Engine.Sync(this);
            }
        }
    }
}
