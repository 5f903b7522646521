/*
 * Switches the game into screenshot mode when the assigned button is clicked. Pressing Escape
 * while in that mode returns the game to placing mode, using GameManager's shared state.
 */
using GeneralSystems;
using UnityEngine;
using UnityEngine.UI;

namespace Screenshot
{
    public class ScreenshotManager : MonoBehaviour
    {
        [SerializeField] private Button screenshotStateButton;

        private void Awake() => screenshotStateButton.onClick.AddListener(ChangeState);

        private void LateUpdate()
        {
            // Escape only acts while in Screenshotting, so other game states ignore it.
            if (Input.GetKeyDown(KeyCode.Escape) && GameManager.CurrentState == GameState.Screenshotting)
                GameManager.UpdateGameState(GameState.Placing);
        }

        private void ChangeState() => GameManager.UpdateGameState(GameState.Screenshotting);
    }
}
