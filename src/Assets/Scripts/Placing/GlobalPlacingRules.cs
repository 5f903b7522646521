/*
 * Static switches for no-collision and free placement, set through instance methods that log each
 * change.
 */
using UnityEngine;

namespace Placing
{
    public class GlobalPlacingRules : MonoBehaviour
    {
        /// <summary>
        /// Static so any code can read them without a reference; only this class's methods can
        /// write them.
        /// </summary>
        public static bool GlobalNoCollision { get; private set; }
        public static bool GlobalFreePlacement { get; private set; }

        public void SetGlobalNoCollision(bool isOn)
        {
            Debug.Log($"No Collision: {isOn}");
            GlobalNoCollision = isOn;
            
        }
        public void SetGlobalFreePlacing(bool isOn)
        {
            Debug.Log($"Free Placement: {isOn}");
            GlobalFreePlacement = isOn;
        }
        
    }

}
