/*
 * Drives the panel for publishing a custom material to the Steam Workshop. The chosen image
 * becomes the texture of a shared preview material shown on every preview image, and two sliders
 * set its tiling. Uploading checks the title, the image and the file size in turn. It then passes
 * the tiling converted to binary, the texts, the tags and the image path to SteamWorkshop, and
 * locks the button until UnlockButton runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using GeneralSystems;
using Localization;
using TriLibCore.SFB;
using UnityEngine;
using UnityEngine.UI;

namespace Steam.Workshop
{
    public class MaterialsUploadUI : MonoBehaviour
    {
        public static MaterialsUploadUI instance;

        [SerializeField] private TMPro.TMP_InputField workshopDescription;
        [SerializeField] private TMPro.TMP_InputField workshopTitle;
        [SerializeField] private Button uploadImage;
        [SerializeField] private Button uploadToWorkshop;
        [SerializeField] private List<Image> textureImages;
        [SerializeField] private Slider xSlider;
        [SerializeField] private Slider ySlider;
        [SerializeField] private Material previewMaterial;
        [SerializeField] private List<string> tags = new List<string>();
        [SerializeField] private Color red;
        [SerializeField] private Image idPathImage;
        private const float TWEEN_TIME = 0.75f;
        /// <summary>
        /// 1048576 is 1024 × 1024 bytes.
        /// </summary>
        private const long IMAGE_SIZE_LIMIT_BYTES = 1048576L;
        private static readonly int MainTex = Shader.PropertyToID("_BaseMap");
        /// <summary>
        /// Starts at (1, 1); each slider changes one axis, and this is the value converted to
        /// binary on upload.
        /// </summary>
        private Vector2 _textureScale = Vector2.one;
        private string _imagePath;

        private void Awake()
        {
            instance = this;
            uploadImage.onClick.AddListener(SelectImageFromPC);
            uploadToWorkshop.onClick.AddListener(UploadToWorkshop);
            xSlider.onValueChanged.AddListener(ChangeXTiling);
            ySlider.onValueChanged.AddListener(ChangeYTiling);
            // The instance and listeners are set up before the panel hides itself, so it starts
            // inactive but is already reachable.
            gameObject.SetActive(false);
        }

        private void SelectImageFromPC()
        {
            var extensions = new List<ExtensionFilter>
            {
                new ExtensionFilter("Images", "jpg", "png", "jpeg")
            };
            StandaloneFileBrowser.OpenFilePanelAsync("Select a File", null, extensions.ToArray(), false,
                OnImageSelected);
        }

        private void OnImageSelected(IList<ItemWithStream> itemsWithStream)
        {
            // The path is stored before the empty check, so an empty choice clears _imagePath and
            // a later upload is refused with the UploadImage message.
            _imagePath = itemsWithStream[0].Name;
            if (string.IsNullOrEmpty(_imagePath)) return;

            var imageData = File.ReadAllBytes(_imagePath);
            // The 2×2 size is a placeholder; LoadImage replaces it with the decoded image's size.
            Texture2D texture = new Texture2D(2, 2);
            texture.LoadImage(imageData);

            Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));
            uploadImage.image.sprite = sprite;
            previewMaterial.SetTexture(MainTex, texture);
            // All previews share one material, so its texture here and its tiling in the slider
            // handlers update every preview at once.
            foreach (var image in textureImages) image.material = previewMaterial;
        }

        private void UploadToWorkshop()
        {
            if (String.IsNullOrEmpty(workshopTitle.text))
            {
                UploadMessagesManager.instance.ShowErrorMessage(WorkshopMessagesFields.WorkshopTitle);
                return;
            }

            if (String.IsNullOrEmpty(_imagePath))
            {
                UploadMessagesManager.instance.ShowErrorMessage(WorkshopMessagesFields.UploadImage);
                return;
            }

            // Example: a 1048576-byte file is rejected because the test is >=, while 1048575 bytes
            // passes.
            if (new FileInfo(_imagePath).Length >= IMAGE_SIZE_LIMIT_BYTES)
            {
                UploadMessagesManager.instance.ShowErrorMessage(WorkshopMessagesFields.Less1Mb);
                return;
            }
            
            var fileName = Guid.NewGuid().ToString() + ".bin";
            // On a name clash with an existing remote file, the upload stops and the ID image
            // flashes red for 0.75 s, then white for 0.75 s.
            if (Steamworks.SteamRemoteStorage.FileExists(fileName))
            {
                ShowItemExistError();
                return;
            }

            SteamWorkshop.singleton.SaveToWorkshop(fileName, MaterialConverter.instance.ConvertToBinary(_textureScale), workshopTitle.text, workshopDescription.text, tags.ToArray(), _imagePath); 
            
            // The button stays disabled, so further clicks start nothing until UnlockButton
            // re-enables it.
            uploadToWorkshop.interactable = false;
        }

        public void UnlockButton()
        {
            uploadToWorkshop.interactable = true;
        }

        private void ShowItemExistError()
        {
            UploadMessagesManager.instance.ShowErrorMessage(WorkshopMessagesFields.ItemExists);
            idPathImage.DOColor(red, TWEEN_TIME)
                .OnComplete(() => { idPathImage.DOColor(Color.white, TWEEN_TIME); });
        }

        private void ChangeXTiling(float newValue)
        {
            // The whole vector is reapplied, so the other slider's axis keeps its value.
            _textureScale.x = newValue;
            previewMaterial.SetTextureScale(MainTex, _textureScale);
        }

        private void ChangeYTiling(float newValue)
        {
            _textureScale.y = newValue;
            previewMaterial.SetTextureScale(MainTex, _textureScale);
        }
    }
}
