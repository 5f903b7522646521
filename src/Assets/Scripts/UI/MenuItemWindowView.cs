/*
 * Sets up one window-view entry. It positions the entry, shows the view's icon from Storage, and
 * on each click passes a WindowViewCommand for its id to CommandInvoker and plays a click sound.
 */
using Audio;
using GeneralSystems;
using GeneralSystems.Commands;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class MenuItemWindowView : MonoBehaviour
    {
        [SerializeField]
        private RectTransform rectTransform;
        [SerializeField]
        private Button itemButton;
        [SerializeField]
        private Image icon;
        
        public void Initialize(int id, Vector2 position)
        {
            rectTransform.anchoredPosition = position;
            
            // The listener captures the id, so every later click uses the id given at
            // initialization.
            itemButton.onClick.AddListener(() =>
            {
                ChangeWindowView(id);
            });
            
            icon.sprite = Storage.GetViewIcon(id);
            
            itemButton.onClick.AddListener(() =>
            {
                AudioManager.instance.PlaySound(AudioClipType.Click);
            });
        }

        private void ChangeWindowView(int id)
        {
            // Each click builds a new command holding this item's id, so no state is shared
            // between clicks.
            CommandInvoker.ExecuteCommand(new WindowViewCommand(id), true);
        }
    }
}
