// Stand-in for UnityEngine.Camera (Unity 4 API): main, current, allCameras, view values, real screen maths; a
// render draws nothing but calls OnPreRender, OnRenderImage(source, destination) and OnPostRender.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;

        public float nearClipPlane { get; set; } = 0.3f;

        public float depth { get; set; }

        public bool orthographic { get; set; }

        public float orthographicSize { get; set; } = 5f;

        public RenderTexture targetTexture { get; set; }

        public int pixelWidth
        {
            get { return this.targetTexture != null ? this.targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return this.targetTexture != null ? this.targetTexture.height : Screen.height; }
        }

        public float aspect
        {
            get { return this.pixelHeight > 0 ? (float)this.pixelWidth / this.pixelHeight : 1f; }
        }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    foreach (Camera camera in go.GetComponents<Camera>())
                    {
                        if (camera.enabled)
                        {
                            return camera;
                        }
                    }
                }
                return null;
            }
        }

        /// <summary>The camera rendering now (during OnPreRender, OnRenderImage, OnPostRender); null otherwise.</summary>
        public static Camera current { get; private set; }

        /// <summary>The enabled cameras on active objects, in the order they were made.</summary>
        public static Camera[] allCameras
        {
            get { return Enabled().ToArray(); }
        }

        static List<Camera> Enabled()
        {
            List<Camera> cameras = new List<Camera>(Engine.AllComponents<Camera>());
            cameras.RemoveAll(c => !c.enabled || !c.gameObject.activeInHierarchy);
            return cameras;
        }

        /// <summary>A point on the screen (pixels from the bottom left; z ignored) to the ray from the near plane
        /// through it.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = this.ViewPoint(position, this.nearClipPlane);
            Vector3 origin = this.transform.position + this.transform.rotation * near;
            Vector3 direction = this.orthographic ? this.transform.forward : this.transform.rotation * near;
            return new Ray(origin, direction);
        }

        /// <summary>A point on the screen (pixels from the bottom left, z = distance in front of the camera) to
        /// the world.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return this.transform.position + this.transform.rotation * this.ViewPoint(position, position.z);
        }

        /// <summary>The camera-space point at depth z under a screen point.</summary>
        Vector3 ViewPoint(Vector3 screen, float z)
        {
            float x = this.pixelWidth > 0 ? screen.x / this.pixelWidth * 2f - 1f : 0f;
            float y = this.pixelHeight > 0 ? screen.y / this.pixelHeight * 2f - 1f : 0f;
            if (this.orthographic)
            {
                return new Vector3(x * this.orthographicSize * this.aspect, y * this.orthographicSize, z);
            }
            float tanHalf = (float)Math.Tan(this.fieldOfView * 0.5f * Math.PI / 180.0);
            return new Vector3(x * tanHalf * this.aspect * z, y * tanHalf * z, z);
        }

        /// <summary>Renders now, enabled or not: OnPreRender, the OnRenderImage chain (the first effect gets the
        /// camera's image, each the previous one's output, the last writes the target texture, null for the
        /// screen), OnPostRender.</summary>
        public void Render()
        {
            Camera previous = current;
            current = this;
            try
            {
                List<MonoBehaviour> scripts = new List<MonoBehaviour>();
                foreach (MonoBehaviour mb in this.GetComponents<MonoBehaviour>())
                {
                    if (mb.isActiveAndEnabled)
                    {
                        scripts.Add(mb);
                    }
                }
                foreach (MonoBehaviour mb in scripts)
                {
                    Engine.Call(mb, "OnPreRender", null);
                }
                List<MonoBehaviour> effects = scripts.FindAll(mb => Engine.FindMethod(mb.GetType(), "OnRenderImage", 2) != null);
                RenderTexture source = effects.Count > 0 ? new RenderTexture(this.pixelWidth, this.pixelHeight, 24) : null;
                for (int i = 0; i < effects.Count; i++)
                {
                    RenderTexture destination = i == effects.Count - 1 ? this.targetTexture : new RenderTexture(this.pixelWidth, this.pixelHeight, 0);
                    Engine.CallWithArgs(effects[i], "OnRenderImage", new object[] { source, destination });
                    source = destination;
                }
                foreach (MonoBehaviour mb in scripts)
                {
                    Engine.Call(mb, "OnPostRender", null);
                }
            }
            finally
            {
                current = previous;
            }
        }

        /// <summary>Each frame: every enabled camera on an active object renders, lowest depth first.</summary>
        internal static void RenderAll()
        {
            List<Camera> cameras = Enabled();
            List<Camera> ordered = new List<Camera>(cameras);
            ordered.Sort((a, b) => a.depth != b.depth ? a.depth.CompareTo(b.depth) : cameras.IndexOf(a).CompareTo(cameras.IndexOf(b)));
            foreach (Camera camera in ordered)
            {
                if (!camera.destroyed && camera.enabled && camera.gameObject.activeInHierarchy)
                {
                    camera.Render();
                }
            }
        }

        internal static void Reset()
        {
            current = null;
        }
    }
}
