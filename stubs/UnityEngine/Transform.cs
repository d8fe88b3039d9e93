// Stand-in for UnityEngine.Transform (Unity 4 API): a real hierarchy with local and world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return this.localPos; }
            set { this.localPos = value; }
        }

        public Quaternion localRotation
        {
            get { return this.localRot; }
            set { this.localRot = value; }
        }

        public Vector3 localScale
        {
            get { return this.localScl; }
            set { this.localScl = value; }
        }

        public Vector3 position
        {
            get { return this.parentTransform == null ? this.localPos : this.parentTransform.localToWorldMatrix.MultiplyPoint3x4(this.localPos); }
            set { this.localPosition = this.parentTransform == null ? value : this.parentTransform.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return this.parentTransform == null ? this.localRot : this.parentTransform.rotation * this.localRot; }
            set { this.localRotation = this.parentTransform == null ? value : Quaternion.Inverse(this.parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return this.rotation.eulerAngles; }
            set { this.rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return this.localRot.eulerAngles; }
            set { this.localRotation = Quaternion.Euler(value); }
        }

        /// <summary>
        /// Scales are multiplied axis by axis up the parent chain, ignoring any rotation in
        /// between, whereas Unity derives lossyScale from the world matrix, so under a rotated,
        /// non-uniformly scaled parent the two can differ.
        /// </summary>
        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = this.localScl;
                for (Transform p = this.parentTransform; p != null; p = p.parentTransform)
                {
                    s = Vector3.Scale(s, p.localScl);
                }
                return s;
            }
        }

        public Vector3 right
        {
            get { return this.rotation * Vector3.right; }
            set { this.rotation = Quaternion.FromToRotation(Vector3.right, value); }
        }

        public Vector3 up
        {
            get { return this.rotation * Vector3.up; }
            set { this.rotation = Quaternion.FromToRotation(Vector3.up, value); }
        }

        public Vector3 forward
        {
            get { return this.rotation * Vector3.forward; }
            set { this.rotation = Quaternion.LookRotation(value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(this.localPos, this.localRot, this.localScl);
                return this.parentTransform == null ? local : this.parentTransform.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return this.localToWorldMatrix.inverse; }
        }

        public Transform parent
        {
            get { return this.parentTransform; }
            set { this.SetParent(value, true); }
        }

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (this.parentTransform == newParent)
            {
                return;
            }
            Vector3 pos = this.position;
            Quaternion rot = this.rotation;
            Vector3 scale = this.lossyScale;
            Engine.ChangeActivation(this.gameObject, () =>
            {
                if (this.parentTransform != null)
                {
                    this.parentTransform.children.Remove(this);
                }
                this.parentTransform = newParent;
                if (newParent != null)
                {
                    newParent.children.Add(this);
                }
            });
            if (worldPositionStays)
            {
                this.position = pos;
                this.rotation = rot;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                this.localScale = new Vector3(Divide(scale.x, parentScale.x), Divide(scale.y, parentScale.y), Divide(scale.z, parentScale.z));
            }
        }

        static float Divide(float a, float b) { return b == 0f ? a : a / b; }

        internal void DetachFromParent()
        {
            if (this.parentTransform != null)
            {
                this.parentTransform.children.Remove(this);
                this.parentTransform = null;
            }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.parentTransform != null)
                {
                    t = t.parentTransform;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return this.children.Count; }
        }

        public Transform GetChild(int index) { return this.children[index]; }

        /// <summary>
        /// Enumerates a copy of the child list, so children reparented during a foreach neither
        /// skip nor repeat entries, whereas Unity's enumerator walks the live children by index.
        /// </summary>
        public IEnumerator GetEnumerator() { return new List<Transform>(this.children).GetEnumerator(); }

        public Transform Find(string name)
        {
            Transform current = this;
            foreach (string part in name.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string name) { return this.Find(name); }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public Vector3 TransformPoint(Vector3 position) { return this.localToWorldMatrix.MultiplyPoint3x4(position); }

        public Vector3 InverseTransformPoint(Vector3 position) { return this.worldToLocalMatrix.MultiplyPoint3x4(position); }

        public Vector3 TransformDirection(Vector3 direction) { return this.rotation * direction; }

        public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(this.rotation) * direction; }

        public void Translate(Vector3 translation) { this.Translate(translation, Space.Self); }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            this.position += relativeTo == Space.World ? translation : this.TransformDirection(translation);
        }

        public void Rotate(Vector3 eulerAngles) { this.Rotate(eulerAngles, Space.Self); }

        public void Rotate(Vector3 eulerAngles, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulerAngles);
            if (relativeTo == Space.Self)
            {
                this.localRotation = this.localRot * q;
            }
            else
            {
                this.rotation = q * this.rotation;
            }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) { this.Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self); }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo) { this.Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo); }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            this.position = point + q * (this.position - point);
            this.rotation = q * this.rotation;
        }

        public void LookAt(Vector3 worldPosition) { this.LookAt(worldPosition, Vector3.up); }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 direction = worldPosition - this.position;
            if (direction.sqrMagnitude > 0f)
            {
                this.rotation = Quaternion.LookRotation(direction, worldUp);
            }
        }
    }
}
