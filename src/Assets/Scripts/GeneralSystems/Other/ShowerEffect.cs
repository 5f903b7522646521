/*
 * Keeps a shower's water and steam effects landing on the surface below a raycast origin. While
 * enabled, a coroutine repeats every 0.1 seconds and casts a ray straight down against
 * collisionMask. It moves the steam object and the visual effect's PlanePosition property to the
 * hit point. When an ISwitchable on the same object is switched off, the update is skipped.
 */
using System.Collections;
using GeneralSystems.Switchable;
using UnityEngine;
using UnityEngine.VFX;

namespace Other
{
    public class ShowerEffect : MonoBehaviour
    {
        /// <summary>
        /// Name of the Vector3 property exposed by the visual effect graph.
        /// </summary>
        private const string PLANE_POSITION = "PlanePosition";
        private const float SHOWER_POSITION_UPDATE_RATE = 0.1f;
        
        [SerializeField] private VisualEffect showerEffect;
        [SerializeField] private GameObject steamEffect;
        [SerializeField] private LayerMask collisionMask;
        [SerializeField] private Transform raycastOrigin;

        /// <summary>
        /// Optional; if no ISwitchable is present, every update runs.
        /// </summary>
        private ISwitchable _switchable;

        private void Awake()
        {
            _switchable = GetComponent<ISwitchable>();
        }

        private void OnEnable()
        {
            StartCoroutine(UpdateShowerPositionCoroutine());
        }

        private IEnumerator UpdateShowerPositionCoroutine()
        {
            // Loops until the coroutine is stopped. The wait between passes keeps the raycast from
            // running every frame.
            while (true)
            {
                UpdateShowerPosition();
                yield return new WaitForSeconds(SHOWER_POSITION_UPDATE_RATE);
            }
        }

        private void UpdateShowerPosition()
        {
            if (_switchable != null && !_switchable.ActiveState)
                return;
            
            // The ray has no length limit. On a miss, both effects keep their last positions.
            if (Physics.Raycast(raycastOrigin.position, Vector3.down, out RaycastHit hit, float.MaxValue, collisionMask))
            {
                steamEffect.transform.position = hit.point;
                showerEffect.SetVector3(PLANE_POSITION, hit.point);
            }
        }
    }
}
