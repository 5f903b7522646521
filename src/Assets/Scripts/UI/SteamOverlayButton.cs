/*
 * Opens a store web page in the Steam overlay when the button on this object is clicked.
 */
using Steamworks;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    [RequireComponent(typeof(Button))]
    public class SteamOverlayButton : MonoBehaviour
    {
        [SerializeField] 
        private string link = "https://store.steampowered.com/app/3367600/Dream_Garden/";
        
        private Button _button;

        private void Start()
        {
            // Without an initialized Steam client no listener is added, so clicking the button
            // does nothing.
            if (!SteamManager.Initialized)
            {
                return;
            }

            _button = GetComponent<Button>();
            _button.onClick.AddListener(OpenSteamPage);
        }
        
        private void OpenSteamPage()
        {
            // The page comes from the serialized link field and can be set per instance in the
            // Inspector.
            SteamFriends.ActivateGameOverlayToWebPage(link);
        }
    }
}
