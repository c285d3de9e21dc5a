// Stands in for the Unity engine: UnityEngine.Camera: an orthographic camera over the fixed Screen, placed by its transform (rotation not applied).
// Camera.main is the first enabled camera tagged MainCamera.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        static readonly List<Camera> s_Cameras = new List<Camera>();

        public float orthographicSize { get; set; } = 5;
        public float fieldOfView { get; set; } = 60;
        public RenderTexture targetTexture { get; set; }
        public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
        public int cullingMask { get; set; } = -1;
        public Rect pixelRect
        {
            get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); }
            set { rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height); }
        }

        public static Camera main { get { return s_Cameras.Find(c => c != null && c.enabled && c.gameObject.activeInHierarchy && c.CompareTag("MainCamera")); } }
        public static Camera[] allCameras { get { return s_Cameras.FindAll(c => c != null && c.isActiveAndEnabled).ToArray(); } }
        public static int allCamerasCount { get { return allCameras.Length; } }

        public Camera() { s_Cameras.Add(this); }

        /// <summary>
        /// Draws nothing in this stub, whereas Unity's Render renders the camera on demand.
        /// </summary>
        public void Render() { }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float h = orthographicSize, w = h * pixelRect.width / pixelRect.height;
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - 0.5f) * 2 * w, p.y + (position.y - 0.5f) * 2 * h, p.z + position.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            float h = orthographicSize, w = h * pixelRect.width / pixelRect.height;
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / (2 * w) + 0.5f, (position.y - p.y) / (2 * h) + 0.5f, position.z - p.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            return ViewportToWorldPoint(new Vector3((position.x - r.x) / r.width, (position.y - r.y) / r.height, position.z));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Rect r = pixelRect;
            Vector3 v = WorldToViewportPoint(position);
            return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z);
        }
    }
}
