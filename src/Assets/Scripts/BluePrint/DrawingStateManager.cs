/*
 * Holds the global drawing mode in a static property whose setter raises OnStateChanged on every
 * assignment, even when the value is unchanged. Each frame the mode is driven by the mouse:
 * holding left draws walls, holding right erases, and releasing returns to Idle.
 */
using UnityEngine;

namespace BluePrint
{
    public class DrawingStateManager : MonoBehaviour
    {
        public static event System.Action<DrawingState> OnStateChanged; 
        
        private static DrawingState _currentState;
        public static DrawingState CurrentState
        {
            get => _currentState;
            set
            {
                _currentState = value;
                OnStateChanged?.Invoke(_currentState);
            }
        }

        private void Start()
        {
            CurrentState = DrawingState.Idle;
        }

        private void Update()
        {
            // A left press only acts from Idle, so it is ignored while erasing.
            if (CurrentState == DrawingState.Idle && Input.GetMouseButtonDown(0))
            {
                CurrentState = DrawingState.DrawingWall;
            }
            
            if (CurrentState == DrawingState.DrawingWall && Input.GetMouseButtonUp(0))
            {
                CurrentState = DrawingState.Idle;
            }

            // This runs after the checks above in the same frame, so a right press overrides wall
            // drawing, even one started this frame.
            if (CurrentState == DrawingState.Idle || CurrentState == DrawingState.DrawingWall)
            {
                if (Input.GetMouseButtonDown(1))
                {
                    CurrentState = DrawingState.Erasing;
                }
            }
            
            if (CurrentState == DrawingState.Erasing && Input.GetMouseButtonUp(1))
            {
                CurrentState = DrawingState.Idle;
            }
        }
    }
}
