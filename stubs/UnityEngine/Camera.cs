// Stand-in for UnityEngine.Camera: the lens values and the screen/world conversions for perspective and
// orthographic projection over the whole Screen, from the camera's transform. Nothing is rendered.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        private static readonly List<Camera> All = new List<Camera>();
        public Camera() { All.Add(this); }

        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5;
        public float fieldOfView { get; set; } = 60;
        public float nearClipPlane { get; set; } = 0.3f;
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                All.RemoveAll(c => c.destroyed);
                return All.Find(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));
            }
        }

        public void Render() { }

        private static float Aspect => (float)Screen.width / Screen.height;
        private float HalfHeight(float depth) => orthographic ? orthographicSize : MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2) * depth;

        // Camera-space point (x right, y up, z forward) at the given depth for a screen pixel.
        private Vector3 ScreenToLocal(Vector3 p, float depth)
        {
            var h = HalfHeight(depth);
            return new Vector3((p.x / Screen.width * 2 - 1) * h * Aspect, (p.y / Screen.height * 2 - 1) * h, depth);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + transform.rotation * ScreenToLocal(p, p.z);

        public Ray ScreenPointToRay(Vector3 p)
        {
            var near = ScreenToLocal(p, nearClipPlane);
            var rot = transform.rotation;
            return new Ray(transform.position + rot * near, orthographic ? rot * Vector3.forward : rot * near);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            var l = Quaternion.Inverse(transform.rotation) * (world - transform.position);
            var h = HalfHeight(l.z);
            if (Math.Abs(h) < 1e-9f) h = 1e-9f;
            return new Vector3((l.x / (h * Aspect) + 1) / 2 * Screen.width, (l.y / h + 1) / 2 * Screen.height, l.z);
        }
    }
}
