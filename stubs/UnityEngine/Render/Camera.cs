// Stand-in for UnityEngine.Camera (Unity engine): draws nothing, but its projection maths is real. The view looks along
// the transform's +z (the view matrix flips z, as in Unity); perspective (fieldOfView, default 60) or orthographic
// (orthographicSize); the pixel rect is the screen (1280x720) or the target texture. Screen points are pixels from the
// bottom left with z = distance from the camera; viewport points run 0..1.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        static readonly List<Camera> all = new List<Camera>();
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public RenderTexture targetTexture;
        public Color backgroundColor = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0.019607844f);

        Camera() { all.Add(this); }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                all.RemoveAll(c => c.destroyed);
                return all.FirstOrDefault(c => c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera");
            }
        }

        public Rect pixelRect
        {
            get { return targetTexture != null ? new Rect(0, 0, targetTexture.width, targetTexture.height) : new Rect(0, 0, Screen.width, Screen.height); }
        }

        Matrix4x4 WorldToCamera
        {
            get { return Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
        }
        Matrix4x4 Projection
        {
            get
            {
                var r = pixelRect;
                float aspect = r.width / r.height;
                if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
                return Matrix4x4.Ortho(-orthographicSize * aspect, orthographicSize * aspect, -orthographicSize, orthographicSize, nearClipPlane, farClipPlane);
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var view = WorldToCamera.MultiplyPoint3x4(position);
            var ndc = Projection.MultiplyPoint(view);
            var r = pixelRect;
            return new Vector3(r.x + (ndc.x + 1) * 0.5f * r.width, r.y + (ndc.y + 1) * 0.5f * r.height, -view.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var r = pixelRect;
            float x = (position.x - r.x) / r.width * 2 - 1, y = (position.y - r.y) / r.height * 2 - 1;
            var unproject = Projection.inverse;
            Vector3 near = unproject.MultiplyPoint(new Vector3(x, y, -1)), far = unproject.MultiplyPoint(new Vector3(x, y, 1));
            // The point of the line through the near and far plane points at the asked distance in front of the camera.
            var view = Vector3.LerpUnclamped(near, far, (position.z + near.z) / (near.z - far.z));
            return WorldToCamera.inverse.MultiplyPoint3x4(view);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var r = pixelRect;
            return ScreenToWorldPoint(new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z));
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var further = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane + 1));
            return new Ray(origin, further - origin);
        }
    }
}
