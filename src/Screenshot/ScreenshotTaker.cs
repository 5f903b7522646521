/*
 * Captures the current frame as a PNG with the screenshot canvas hidden, and keeps the latest
 * capture in static fields for other code to read. A button click or InvokeTakeScreenShot starts
 * the coroutine. When saving is requested, it also plays a sound, writes the file to the desktop,
 * flashes a label and raises OnScreenShotSaved.
 */
using System;
using System.Collections;
using System.IO;
using Audio;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Screenshot
{
    public class ScreenshotTaker : MonoBehaviour
    {
        public static ScreenshotTaker instance;
        [SerializeField] private Canvas screenshotCanvas;
        [SerializeField] private Button takeScreenshot;
        [SerializeField] private TextMeshProUGUI label;
        [SerializeField] private Color labelFadeColor;
        private const float TWEEN_TIME = 1.5f;
        public static event Action OnScreenShotSaved;
        /// <summary>
        /// lastScreen and texture2D hold the latest capture as PNG bytes and texture; every capture
        /// replaces them, whether or not it is saved.
        /// </summary>
        public static byte[] lastScreen;
        public static Texture2D texture2D;
        private readonly string _screenShotPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

        /// <summary>
        /// The timestamp stops at seconds, so two saves in the same second share a name and the
        /// later write replaces the earlier file.
        /// </summary>
        private static string GetScreenshotName => "/MDS_" + DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".png";

        private void Awake()
        {
            instance = this;
            takeScreenshot.onClick.AddListener(() => { InvokeTakeScreenShot(true); });
        }

        public void InvokeTakeScreenShot(bool save)
        {
            StartCoroutine(TakeScreenShot(save));
        }

        private IEnumerator TakeScreenShot(bool save)
        {
            // The canvas's prior visibility is remembered so it is re-enabled afterwards only if
            // it was on before.
            bool shouldEnableCanvas = screenshotCanvas.enabled;
            screenshotCanvas.enabled = false;
            // Waiting for the end of the frame lets rendering finish without the canvas, so
            // ReadPixels copies the completed image.
            yield return new WaitForEndOfFrame();
            
            int width = Screen.width;
            int height = Screen.height;
            Texture2D screenImage = new Texture2D(width, height, TextureFormat.ARGB32, false);
            Rect rect = new Rect(0, 0, width, height);
            screenImage.ReadPixels(rect, 0, 0);
            screenImage.Apply();
            texture2D = screenImage;

            byte[] screenImagePng = screenImage.EncodeToPNG();
            lastScreen = screenImagePng;
            
            if (shouldEnableCanvas) screenshotCanvas.enabled = true;
            
            // A capture with save false stops here, having only updated lastScreen and texture2D.
            if (!save) yield break;
            AudioManager.instance.PlaySound(AudioClipType.Screenshot);
            File.WriteAllBytes(_screenShotPath + GetScreenshotName, screenImagePng);
            ShowLabel();
            OnScreenShotSaved?.Invoke();
        }

        private void ShowLabel()
        {
            // Killing running tweens lets a new save restart the flash: the label jumps to the
            // fade colour, tweens to white over 1.5 s, then back over another 1.5 s.
            label.DOKill();
            label.color = labelFadeColor;
            label.DOColor(Color.white, TWEEN_TIME).OnComplete(() => { label.DOColor(labelFadeColor, TWEEN_TIME); });
        }
    }
}
