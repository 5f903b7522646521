/*
 * Loads the main scene additively at start while filling a progress bar, shows a loading canvas
 * when the save slot changes, and hides it one second after furniture finishes loading.
 */
using System.Collections;
using Saving;
using Saving.SaveLoadSystems;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GeneralSystems
{
    public class SceneLoad : MonoBehaviour
    {
        [SerializeField] private Image progressBar;

        [SerializeField] private Canvas loadingCanvas;

        private const string MAIN_SCENE = "MainScene";

        private const float HIDING_CANVAS_DELAY = 1f;

        private void Awake()
        {
            FurnitureSaveLoad.OnFurnitureLoaded += HideCanvas;
            SaveManager.OnSaveSlotChanged += ShowCanvas;
        }

        private void Start()
        {
            StartCoroutine(LoadYourAsyncScene());
        }

        private IEnumerator LoadYourAsyncScene()
        {
            var asyncLoad = SceneManager.LoadSceneAsync(MAIN_SCENE, LoadSceneMode.Additive);

            // The bar is updated after each yielded frame; Unity's progress value reaches 0.9
            // before scene activation, so the bar may not show full before the loop ends.
            while (!asyncLoad.isDone)
            {
                yield return null;
                progressBar.fillAmount = asyncLoad.progress;
            }
        }

        private void HideCanvas()
        {
            StartCoroutine(HidingCanvas());
        }

        private IEnumerator HidingCanvas()
        {
            yield return new WaitForSeconds(HIDING_CANVAS_DELAY);

            loadingCanvas.enabled = false;

            // Also ends LoadYourAsyncScene if it is still running.
            StopAllCoroutines();
        }

        private void ShowCanvas()
        {
            loadingCanvas.enabled = true;
        }

        private void OnDestroy()
        {
            FurnitureSaveLoad.OnFurnitureLoaded -= HideCanvas;
            SaveManager.OnSaveSlotChanged -= ShowCanvas;
        }
    }
}
