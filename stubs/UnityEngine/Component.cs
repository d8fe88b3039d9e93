// Stand-in for UnityEngine.Component and Behaviour (Unity 4 API), forwarding to their GameObject.
using System;

namespace UnityEngine
{
    public partial class Component : Object
    {
        internal GameObject go;
        internal bool awoken;

        public GameObject gameObject
        {
            get { return this.go; }
        }

        public Transform transform
        {
            get { return this.go == null ? null : this.go.transform; }
        }

        public string tag
        {
            get { return this.go.tag; }
            set { this.go.tag = value; }
        }

        internal override string GetName() { return this.go == null ? base.GetName() : this.go.name; }

        internal override void SetName(string value)
        {
            if (this.go == null)
            {
                base.SetName(value);
            }
            else
            {
                this.go.name = value;
            }
        }

        public T GetComponent<T>() where T : class { return this.go.GetComponent<T>(); }

        public Component GetComponent(Type type) { return this.go.GetComponent(type); }

        public Component GetComponent(string type) { return this.go.GetComponent(type); }

        public T[] GetComponents<T>() where T : class { return this.go.GetComponents<T>(); }

        public T GetComponentInChildren<T>() where T : class { return this.go.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() where T : class { return this.go.GetComponentsInChildren<T>(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive) where T : class { return this.go.GetComponentsInChildren<T>(includeInactive); }

        public Component[] GetComponentsInChildren(Type type) { return this.go.GetComponentsInChildren(type); }

        public T GetComponentInParent<T>() where T : class { return this.go.GetComponentInParent<T>(); }

        public T[] GetComponentsInParent<T>() where T : class { return this.go.GetComponentsInParent<T>(); }

        public T[] GetComponentsInParent<T>(bool includeInactive) where T : class { return this.go.GetComponentsInParent<T>(includeInactive); }

        public void SendMessage(string methodName) { this.go.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { this.go.SendMessage(methodName, value); }

        public void SendMessage(string methodName, SendMessageOptions options) { this.go.SendMessage(methodName, options); }

        public void SendMessage(string methodName, object value, SendMessageOptions options) { this.go.SendMessage(methodName, value, options); }

        public void SendMessageUpwards(string methodName) { this.go.SendMessageUpwards(methodName); }

        public void SendMessageUpwards(string methodName, object value) { this.go.SendMessageUpwards(methodName, value); }

        public void SendMessageUpwards(string methodName, SendMessageOptions options) { this.go.SendMessageUpwards(methodName, options); }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { this.go.SendMessageUpwards(methodName, value, options); }

        public void BroadcastMessage(string methodName) { this.go.BroadcastMessage(methodName); }

        public void BroadcastMessage(string methodName, object parameter) { this.go.BroadcastMessage(methodName, parameter); }

        public void BroadcastMessage(string methodName, SendMessageOptions options) { this.go.BroadcastMessage(methodName, options); }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { this.go.BroadcastMessage(methodName, parameter, options); }
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;

        public bool enabled
        {
            get { return this.enabledFlag; }
            set
            {
                if (this.enabledFlag != value)
                {
                    Engine.ChangeEnabled(this, value);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return this.enabledFlag && this.go != null && this.go.activeInHierarchy; }
        }
    }
}
