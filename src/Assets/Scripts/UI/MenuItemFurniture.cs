/*
 * Sets up one furniture entry in the shop grid. It places the entry at the given anchored
 * position, makes its button start placing an object of the given type and play a click sound, and
 * takes the icon from Storage. Objects that need a DLC that is not installed get a disabled button
 * and a lock icon, and Storage flags switch on the new and updated markers.
 */
using Audio;
using GeneralSystems;
using Placing;
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class MenuItemFurniture : MonoBehaviour
    {
        [SerializeField]
        private GameObject newIcon;
        [SerializeField]
        private GameObject updatedIcon;
        [SerializeField]
        private GameObject lockIcon;
        
        [Space]
        [SerializeField]
        private RectTransform rectTransform;
        
        [SerializeField]
        private Button itemButton;
        
        [SerializeField]
        private Image icon;
        
        
        public void Initialize(string type, Vector2 position)
        {
            rectTransform.anchoredPosition = position;
            
            // Listeners add up, so calling Initialize again on the same item adds another set of
            // actions to each click.
            itemButton.onClick.AddListener(() =>
            {
                PlacingObjects.instance.SetHoveringObjectFromButton(type);
            });
            
            icon.sprite = Storage.GetObjectIcon(type);
            
            itemButton.onClick.AddListener(() =>
            {
                AudioManager.instance.PlaySound(AudioClipType.Click);
            });

            // The DLC check asks Steamworks directly, so it needs the Steam API to be initialized.
            if (Storage.GetObjectRequireDlc(type) && !SteamApps.BIsDlcInstalled(Storage.GetObjectDlcAppID(type)))
            {
                // A disabled Button component does not raise onClick, so a locked item runs
                // neither placement nor the click sound.
                itemButton.enabled = false;
                lockIcon.SetActive(true);
            }
            
            if(Storage.GetItemIsNew(type)) newIcon.SetActive(true);
            if(Storage.GetItemIsUpdated(type)) updatedIcon.SetActive(true);
        }
    }
}
