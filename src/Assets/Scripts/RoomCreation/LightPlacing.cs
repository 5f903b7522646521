/*
 * Repositions and scales the room lighting each time a room is generated, using the room's
 * bounding rectangle to set the main light's intensity and height.
 */
using UnityEngine;

namespace RoomCreation
{
    public class LightPlacing : MonoBehaviour
    {
        [SerializeField]
        private GameObject defaultParent;
        
        [SerializeField]
        private Light ambienceLight;
        
        [SerializeField]
        private Light roomLight;
        
        [SerializeField]
        private Light sunLight;
        
        private readonly Vector3 _ambience1Pos = new Vector3(-7f, 9.5f, 7.5f);
        
        private const float ROOM_LIGHT_MAX_HEIGHT = 5;

        /// <summary>
        /// Holds the last intensity set, so other code can read it without a reference to this
        /// component.
        /// </summary>
        public static float currentRoomLightIntensity;

        #region MonoMethods

        private void Awake()
        {
            RoomCreationManager.OnRoomGenerated += PlaceLight;
        }
        
        private void Start()
        {
            sunLight.gameObject.SetActive(true);
        }

        #endregion

        #region LightPlacing

        private void PlaceLight(Vector2 min, Vector2 max, bool sameSize)
        {
            var parentPosition = defaultParent.transform.position;
            // The ambience light sits at the same offset from defaultParent whatever the room
            // size.
            ambienceLight.transform.position = _ambience1Pos + parentPosition;

            // The square root of a square is the absolute value, so min and max may arrive in
            // either order.
            float sideX = Mathf.Sqrt(Mathf.Pow(max.x - min.x, 2));
            float sideY = Mathf.Sqrt(Mathf.Pow(max.y - min.y, 2));

            float square = sideX * sideY;

            // Example: min (0, 0) and max (4, 6) give area 24, intensity 12 and height √24 ≈ 4.9.
            // Max (6, 8) gives area 48, intensity 24 and height √48 ≈ 6.9, clamped to 5.
            roomLight.intensity = square / 2;
            currentRoomLightIntensity = roomLight.intensity;
            
            //Mathf.Sqrt is pretty much the closest to the curve to replicate the light height depending on room square
            roomLight.transform.localPosition = new Vector3(0, Mathf.Clamp(Mathf.Sqrt(square), 0, ROOM_LIGHT_MAX_HEIGHT), 0);
        }

        #endregion
        
        private void OnDestroy()
        {
            RoomCreationManager.OnRoomGenerated -= PlaceLight;
        }
    }
}
