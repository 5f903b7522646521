/*
 * Wires two buttons to toggle the global no-collision and free-placement rules. Each click reads
 * the current static flag and passes its negation to the GlobalPlacingRules found in the scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Placing.UI
{
    public class GlobalPlacingRulesUI : MonoBehaviour
    {
        [SerializeField] private Button noCollisionButton;
        [SerializeField] private Button freePlacementButton;

        private GlobalPlacingRules _globalPlacingRules;

        private void Awake()
        {
            // Looked up once, so the scene must contain a GlobalPlacingRules when this Awake runs.
            _globalPlacingRules = FindObjectOfType<GlobalPlacingRules>();
            
            noCollisionButton.onClick.AddListener(OnNoCollisionClick);
            freePlacementButton.onClick.AddListener(OnFreePlacementClick);
        }

        private void OnNoCollisionClick() => _globalPlacingRules.SetGlobalNoCollision(!GlobalPlacingRules.GlobalNoCollision);
        private void OnFreePlacementClick() => _globalPlacingRules.SetGlobalFreePlacing(!GlobalPlacingRules.GlobalFreePlacement);
    }
}
