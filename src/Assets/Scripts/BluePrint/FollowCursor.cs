/*
 * Keeps a UI element on the mouse each frame once the game is loaded, and shows it only while left
 * is held and the drawing state equals activeState.
 */
using Saving;
using UnityEngine;
using UnityEngine.UI;

namespace BluePrint
{
    public class FollowCursor : MonoBehaviour
    {
        [SerializeField] private RectTransform rectTransform;
        [SerializeField] private Image image;
        [SerializeField] private DrawingState activeState;

        /// <summary>
        /// ScreenToWorldPoint treats this z as the distance in front of the camera.
        /// </summary>
        private const float POSITION_Z = 15f; //Recommended: 15
        
        private void Update()
        {
            if (Camera.main == null || SaveManager.GameLoaded == false) return;
            
            rectTransform.position = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, POSITION_Z));
            image.enabled = Input.GetMouseButton(0) && DrawingStateManager.CurrentState == activeState;
        }
    }
}
