// Stand-in for UnityEngine.GameObject (Unity 4 API): components, tags, layers, activation, lookups, messages.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool keepOnLoad;
        internal bool isPrefab;
        string objectTag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Type[0]) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Transform t = new Transform();
            t.go = this;
            this.components.Add(t);
            Engine.RegisterGameObject(this);
            foreach (Type type in components)
            {
                this.AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return (Transform)this.components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public string tag
        {
            get { return this.objectTag; }
            // Any string is stored as the tag; Unity throws when the tag is not defined in its tag
            // manager.
            set { this.objectTag = value; }
        }

        /// <summary>
        /// Any int is kept as the layer, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool isStatic { get; set; }

        public bool activeSelf
        {
            get { return this.activeSelfFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (this.destroyed || !this.activeSelfFlag)
                {
                    return false;
                }
                Transform parent = this.transform.parent;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (this.activeSelfFlag == value)
            {
                return;
            }
            Engine.ChangeActivation(this, () => this.activeSelfFlag = value);
        }

        public T AddComponent<T>() where T : Component { return (T)this.AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public Component AddComponent(string className)
        {
            Type type = Engine.FindType(className);
            return type == null ? null : this.AddComponent(type);
        }

        public T GetComponent<T>() where T : class { return this.GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type type)
        {
            foreach (Component c in this.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public Component GetComponent(string type)
        {
            Type t = Engine.FindType(type);
            return t == null ? null : this.GetComponent(t);
        }

        public T[] GetComponents<T>() where T : class { return Convert<T>(this.GetComponents(typeof(T))); }

        public Component[] GetComponents(Type type)
        {
            List<Component> found = new List<Component>();
            this.CollectComponents(type, found);
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() where T : class { return this.GetComponentInChildren(typeof(T)) as T; }

        public Component GetComponentInChildren(Type type) { return this.GetComponentInChildren(type, false); }

        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            Component[] all = this.GetComponentsInChildren(type, includeInactive);
            return all.Length > 0 ? all[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : class { return this.GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class
        {
            return Convert<T>(this.GetComponentsInChildren(typeof(T), includeInactive));
        }

        public Component[] GetComponentsInChildren(Type type) { return this.GetComponentsInChildren(type, false); }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            List<Component> found = new List<Component>();
            this.CollectInChildren(type, includeInactive, found);
            return found.ToArray();
        }

        public T GetComponentInParent<T>() where T : class { return this.GetComponentInParent(typeof(T)) as T; }

        public Component GetComponentInParent(Type type)
        {
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                if (t.gameObject.activeInHierarchy)
                {
                    Component c = t.gameObject.GetComponent(type);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        public T[] GetComponentsInParent<T>() where T : class { return this.GetComponentsInParent<T>(false); }

        public T[] GetComponentsInParent<T>(bool includeInactive) where T : class
        {
            List<Component> found = new List<Component>();
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                if (includeInactive || t.gameObject.activeInHierarchy)
                {
                    t.gameObject.CollectComponents(typeof(T), found);
                }
            }
            return Convert<T>(found.ToArray());
        }

        void CollectComponents(Type type, List<Component> found)
        {
            foreach (Component c in this.components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    found.Add(c);
                }
            }
        }

        void CollectInChildren(Type type, bool includeInactive, List<Component> found)
        {
            if (!includeInactive && !this.activeInHierarchy)
            {
                return;
            }
            this.CollectComponents(type, found);
            foreach (Transform child in this.transform.children.ToArray())
            {
                child.gameObject.CollectInChildren(type, includeInactive, found);
            }
        }

        static T[] Convert<T>(Component[] components) where T : class
        {
            T[] result = new T[components.Length];
            for (int i = 0; i < components.Length; i++)
            {
                result[i] = components[i] as T;
            }
            return result;
        }

        public void SendMessage(string methodName) { this.SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, object value) { this.SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessage(string methodName, SendMessageOptions options) { this.SendMessage(methodName, null, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Engine.SendMessage(new[] { this }, methodName, value, options);
        }

        public void SendMessageUpwards(string methodName) { this.SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver); }

        public void SendMessageUpwards(string methodName, object value) { this.SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver); }

        public void SendMessageUpwards(string methodName, SendMessageOptions options) { this.SendMessageUpwards(methodName, null, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            List<GameObject> targets = new List<GameObject>();
            for (Transform t = this.transform; t != null; t = t.parent)
            {
                targets.Add(t.gameObject);
            }
            Engine.SendMessage(targets, methodName, value, options);
        }

        public void BroadcastMessage(string methodName) { this.BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, object parameter) { this.BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { this.BroadcastMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            List<GameObject> targets = new List<GameObject>();
            this.CollectTree(targets);
            Engine.SendMessage(targets, methodName, parameter, options);
        }

        internal void CollectTree(List<GameObject> into)
        {
            into.Add(this);
            foreach (Transform child in this.transform.children)
            {
                child.gameObject.CollectTree(into);
            }
        }

        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            string[] parts = path.Split('/');
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.name != parts[parts.Length - 1])
                {
                    continue;
                }
                if (parts.Length == 1 || Engine.MatchesPath(go, parts, name.StartsWith("/")))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }

        /// <summary>
        /// An undefined tag gives null here, unlike Unity, which throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] all = FindGameObjectsWithTag(tag);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// Any tag string is compared as it stands, so an undefined tag gives an empty array; Unity
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.objectTag == tag && go.activeInHierarchy)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
