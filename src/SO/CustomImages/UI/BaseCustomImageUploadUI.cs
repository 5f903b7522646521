/*
 * Base panel for picking an image from disk, previewing it with adjustable tiling and offset, and
 * closing on confirm. The upload button opens a file dialog. A chosen file that exists and is at
 * most 10 MB is decoded into a texture and set on the shared preview material, which every preview
 * Image uses. Four sliders write into TextureScale and TextureOffset and push them to the material
 * at once; subclasses read these fields and the preview texture in ConfirmImage. Opening and
 * closing animate the canvas group and update CustomImageUploadState, and closing resets the
 * preview and sliders after the animation ends.
 */
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using TriLibCore.SFB;
using UnityEngine;
using UnityEngine.UI;

namespace CustomImagesUpload.UI
{
    public class BaseCustomImageUploadUI : MonoBehaviour
    {
        private const float TWEEN_TIME = 0.25f;
        
        [SerializeField] protected Button uploadImageButton;
        [SerializeField] protected Button confirmImageButton;
        [SerializeField] protected Button closeButton;
        [SerializeField] protected List<Image> previewImages;
        [SerializeField] protected Slider xTilingSlider;
        [SerializeField] protected Slider yTilingSlider;
        [SerializeField] protected Slider xOffsetSlider;
        [SerializeField] protected Slider yOffsetSlider;
        
        [SerializeField] protected Material previewMaterial;

        [SerializeField] private CanvasGroup canvasGroup;
        
        /// <summary>
        /// 10 * 1024 * 1024 = 10,485,760 bytes.
        /// </summary>
        private const long IMAGE_SIZE_LIMIT_BYTES = 10 * 1024 * 1024; // 10 MB

        protected static readonly int MainTex = Shader.PropertyToID("_BaseMap");
        
        /// <summary>
        /// Start at scale (1, 1) and offset (0, 0), the same values ResetUI puts back on the
        /// sliders.
        /// </summary>
        protected Vector2 TextureScale = Vector2.one;
        protected Vector2 TextureOffset = Vector2.zero;

        private Texture2D _selectedTexture;

        /// <summary>
        /// Subclasses override this with a folder for each image kind.
        /// </summary>
        protected virtual string SaveFolder => Application.persistentDataPath;

        private void Awake()
        {
            uploadImageButton.onClick.AddListener(SelectImageFromPC);
            confirmImageButton.onClick.AddListener(ConfirmImage);

            xTilingSlider.onValueChanged.AddListener(ChangeXTiling);
            yTilingSlider.onValueChanged.AddListener(ChangeYTiling);
            xOffsetSlider.onValueChanged.AddListener(ChangeXOffset);
            yOffsetSlider.onValueChanged.AddListener(ChangeYOffset);

            closeButton.onClick.AddListener(CloseUI);
        }

        public virtual void ShowUI()
        {
            canvasGroup.gameObject.SetActive(true);

            canvasGroup.DOKill();
            canvasGroup.alpha = 0;
            canvasGroup.DOFade(1, TWEEN_TIME);
            
            // Killing the transform tween also drops a pending close callback, so reopening before
            // the close finishes skips ResetUI and the deactivation.
            canvasGroup.transform.DOKill();
            canvasGroup.transform.localScale = Vector3.zero;
            canvasGroup.transform.DOScale(Vector3.one, TWEEN_TIME);
            
            CustomImageUploadState.SetOpenedState(true);
        }

        protected virtual void CloseUI()
        {
            canvasGroup.DOKill();
            canvasGroup.alpha = 1;
            canvasGroup.DOFade(0f, TWEEN_TIME);
            
            canvasGroup.transform.DOKill();
            canvasGroup.transform.localScale = Vector3.one;
            canvasGroup.transform.DOScale(Vector3.zero, TWEEN_TIME).OnComplete(() =>
            {
                ResetUI();
                
                canvasGroup.gameObject.SetActive(false);
            });
            
            // Marked closed at once, before the fade finishes.
            CustomImageUploadState.SetOpenedState(false);
        }

        private void SelectImageFromPC()
        {
            var extensions = new List<ExtensionFilter> { new ExtensionFilter("Images", "jpg", "png", "jpeg") };
            // Single-selection, asynchronous dialog; the result arrives in OnTextureSelected.
            StandaloneFileBrowser.OpenFilePanelAsync("Select a File", null, extensions.ToArray(), false,
                OnTextureSelected);
        }

        private void OnTextureSelected(IList<ItemWithStream> itemsWithStream)
        {
            if (itemsWithStream == null || itemsWithStream.Count == 0)
            {
                return;
            }

            // The item's Name is treated as a file path and read from disk.
            string texturePath = itemsWithStream[0].Name;

            SetNewTexture(texturePath);
        }

        private void SetNewTexture(string imagePath)
        {
            if (string.IsNullOrEmpty(imagePath))
            {
                return;
            }

            if (!File.Exists(imagePath))
            {
                return;
            }
            
            FileInfo fileInfo = new FileInfo(imagePath);
            if (fileInfo.Length > IMAGE_SIZE_LIMIT_BYTES)
            {
                Debug.LogWarning("Image is too large. Max size is 10 MB.");
                return;
            }

            var fileData = File.ReadAllBytes(imagePath);
            
            // The previous texture is destroyed before it is replaced.
            Destroy(_selectedTexture);
            // The 2x2 size is a placeholder; LoadImage resizes the texture to the decoded image.
            Texture2D newTexture = new Texture2D(2, 2);
            newTexture.LoadImage(fileData);
            _selectedTexture = newTexture;
            
            previewMaterial.SetTexture(MainTex, newTexture);
            // The current slider values are applied again, so a new image keeps the chosen tiling
            // and offset.
            previewMaterial.SetTextureScale(MainTex, TextureScale);
            previewMaterial.SetTextureOffset(MainTex, TextureOffset);

            foreach (var previewImage in previewImages)
            {
                previewImage.material = previewMaterial;
            }
        }

        /// <summary>
        /// Only closes the panel; the preview texture stays on the material until the close
        /// animation completes, so overrides can still read it after calling this.
        /// </summary>
        protected virtual void ConfirmImage()
        {
            CloseUI();
        }

        private void ResetUI()
        {
            // Runs from the close tween's completion.
            previewMaterial.SetTexture(MainTex, null);
            Destroy(_selectedTexture);
            
            foreach (var previewImage in previewImages)
            {
                previewImage.material = null;
            }

            // Setting a slider value fires onValueChanged when the value changes, so the Change
            // handlers also return TextureScale and TextureOffset to their defaults.
            xTilingSlider.value = 1;
            yTilingSlider.value = 1;
            xOffsetSlider.value = 0;
            yOffsetSlider.value = 0;
        }

        /// <summary>
        /// Each handler changes one component and pushes the whole vector to the material.
        /// </summary>
        private void ChangeXTiling(float newValue)
        {
            TextureScale.x = newValue;
            previewMaterial.SetTextureScale(MainTex, TextureScale);
        }

        private void ChangeYTiling(float newValue)
        {
            TextureScale.y = newValue;
            previewMaterial.SetTextureScale(MainTex, TextureScale);
        }
        
        private void ChangeXOffset(float newValue)
        {
            TextureOffset.x = newValue;
            previewMaterial.SetTextureOffset(MainTex, TextureOffset);
        }
        
        private void ChangeYOffset(float newValue)
        {
            TextureOffset.y = newValue;
            previewMaterial.SetTextureOffset(MainTex, TextureOffset);
        }
    }
}
