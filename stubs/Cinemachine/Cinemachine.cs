// Stand-in for Cinemachine: virtual cameras keep their lens, follow/look-at targets and transposer offset; after
// LateUpdate the main camera takes the pose and lens of the live one (highest priority, latest enabled on a tie).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    [Serializable]
    public struct LensSettings
    {
        public float FieldOfView;
        public float OrthographicSize;
        public static LensSettings Default => new LensSettings { FieldOfView = 40, OrthographicSize = 10 };
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        private static readonly List<CinemachineVirtualCamera> Enabled = new List<CinemachineVirtualCamera>();
        private static bool _hooked;

        public int m_Priority = 10;
        public Transform m_Follow, m_LookAt;
        public LensSettings m_Lens = LensSettings.Default;

        public Transform Follow { get => m_Follow; set => m_Follow = value; }
        public Transform LookAt { get => m_LookAt; set => m_LookAt = value; }

        public T GetCinemachineComponent<T>() where T : CinemachineComponentBase => GetComponentInChildren<T>(true);

        private void OnEnable()
        {
            Enabled.Remove(this);
            Enabled.Add(this);
            if (_hooked) return;
            _hooked = true;
            StandInEngine.AfterLateUpdate += UpdateMainCamera;
        }

        private void OnDisable() => Enabled.Remove(this);

        /// The live virtual camera: highest priority, the latest enabled among equals.
        public static CinemachineVirtualCamera Live
        {
            get
            {
                Enabled.RemoveAll(v => v == null);
                return Enabled.Where(v => v.isActiveAndEnabled).Reverse().OrderByDescending(v => v.m_Priority).FirstOrDefault();
            }
        }

        private static void UpdateMainCamera()
        {
            var vcam = Live;
            var cam = Camera.main;
            if (vcam == null || cam == null) return;
            var t = vcam.transform;
            var body = vcam.GetCinemachineComponent<CinemachineTransposer>();
            if (vcam.m_Follow != null)
            {
                var yaw = Quaternion.Euler(0, vcam.m_Follow.rotation.eulerAngles.y, 0);
                // The camera snaps to the follow position every frame here, whereas Cinemachine's
                // transposer damps toward it by default.
                t.position = vcam.m_Follow.position + (body != null ? yaw * body.m_FollowOffset : Vector3.zero);
            }
            if (vcam.m_LookAt != null && (vcam.m_LookAt.position - t.position).sqrMagnitude > 1e-8f)
                t.rotation = Quaternion.LookRotation(vcam.m_LookAt.position - t.position);
            // A switch to a new live camera is an instant cut here, whereas Cinemachine's brain
            // blends between cameras by default.
            cam.transform.position = t.position;
            cam.transform.rotation = t.rotation;
            cam.fieldOfView = vcam.m_Lens.FieldOfView;
            cam.orthographicSize = vcam.m_Lens.OrthographicSize;
        }
    }

    public abstract class CinemachineComponentBase : MonoBehaviour { }

    public class CinemachineTransposer : CinemachineComponentBase
    {
        public Vector3 m_FollowOffset = new Vector3(0, 0, -10);
    }
}
