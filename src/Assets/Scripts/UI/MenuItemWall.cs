/*
 * Sets up one wall-material entry in the menu. Its button applies the material with the given id
 * and plays a click sound, its icon comes from Storage, and a new-item marker is shown when
 * Storage flags the material as new.
 */
using Audio;
using GeneralSystems;
using RoomCustomization;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class MenuItemWall : MonoBehaviour
    {
        [SerializeField]
        private Button itemButton;
        [SerializeField]
        private Image icon;
        
        [SerializeField]
        private GameObject newIcon;
        
        public void Initialize(string id)
        {
            // Listeners add up, so calling Initialize again on the same item adds another set of
            // actions to each click.
            itemButton.onClick.AddListener(() =>
            {
                WallsPainting.instance.SetNewMaterial(id);
            });
            
            icon.sprite = Storage.GetWallMaterialIcon(id);
            
            itemButton.onClick.AddListener(() =>
            {
                AudioManager.instance.PlaySound(AudioClipType.Click);
            });
            
            // The marker is only switched on here; for an item that is not new it keeps the state
            // set in the prefab.
            if(Storage.GetWallMaterialIsNew(id)) newIcon.SetActive(true);
        }
    }
}
