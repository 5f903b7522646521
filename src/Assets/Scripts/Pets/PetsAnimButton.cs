/*
 * Binds a UI button to one animation index of a PetsAnimationController; a click forwards that
 * index to the controller's PlayAnim.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PetsDLC
{
    public class PetsAnimButton : MonoBehaviour
    {
        private Button _button;
        private int _index;
        private PetsAnimationController _petsAnimationController;
        
        private void Awake()
        {
            // Must run before InitializePetsAnimButton, which uses this button.
            _button = GetComponent<Button>();
        }

        public void InitializePetsAnimButton(PetsAnimationController petsAnimationController, int index)
        {
            _index = index;
            _petsAnimationController = petsAnimationController;
            
            // Clears earlier runtime listeners, so re-initializing the button does not stack
            // clicks for several controllers or indices.
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(PlayAnim);
        }

        private void PlayAnim() => _petsAnimationController.PlayAnim(_index);
    }
}
