/*
 * Lets a user pick an image file and applies it as the texture of one material slot on this
 * object. Customize opens an async file dialog, and its callback passes the chosen path into
 * SetImage. SetImage reads the file and builds a copy of the base material with the image as both
 * base and emission map. It then applies the copy directly when restoring from a save, or through
 * CommandInvoker as an ImageUploadCommand when the user picked the file. CurrentImagePath keeps
 * the last path accepted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Furniture;
using GeneralSystems.Commands;
using GeneralSystems.Switchable;

using UnityEngine;

using TriLibCore.SFB;


namespace ObjectsCustomization
{
    public class CustomImageUpload : MonoBehaviour, ICustomizable
    {
        [SerializeField] private Material material;
        /// <summary>
        /// Material slot on the renderer that receives the new material.
        /// </summary>
        [SerializeField] private int index;
        /// <summary>
        /// When true and a MaterialSwitch is present, a restored image goes to the switch instead
        /// of straight onto the renderer.
        /// </summary>
        [SerializeField] private bool useMaterialSwitch = true;

        public string CurrentImagePath { get; private set; }

        private Renderer _renderer; 
        /// <summary>
        /// Shader property IDs cached once, for URP Lit's base and emission texture names.
        /// </summary>
        private static readonly int MainTex = Shader.PropertyToID("_BaseMap");
        private static readonly int EmissionMap = Shader.PropertyToID("_EmissionMap");

        private void Awake()
        {
            _renderer = GetComponent<Renderer>();
        }

        public void Customize()
        {
            var extensions = new List<ExtensionFilter>();
            extensions.Add(new ExtensionFilter("Images", "jpg", "png", "jpeg"));
            
            StandaloneFileBrowser.OpenFilePanelAsync("Select a File", null,
                extensions.ToArray(), false, OnImageSelected);
        }

        /// <summary>
        /// Uses only the first selected item's name as the path; Customize opens the dialog with
        /// multiselect off.
        /// </summary>
        private void OnImageSelected(IList<ItemWithStream> itemsWithStream)
        {
            string path = itemsWithStream[0].Name;
            
            SetImage(path, false);
        }

        /// <summary>
        /// fromSave selects the restore path. Any exception is caught and logged, so a bad file
        /// does not propagate to the caller.
        /// </summary>
        public void SetImage(string imagePath, bool fromSave = false)
        {
            try
            {
                if (string.IsNullOrEmpty(imagePath))
                    return;

                if (!File.Exists(imagePath))
                    return;

                // Set before the file is read, so the path is kept even if a later step returns or
                // throws.
                CurrentImagePath = imagePath;

                byte[] imageData = File.ReadAllBytes(imagePath);

                if (imageData.Length == 0)
                    return;

                // Placeholder size; LoadImage resizes the texture to match the decoded image.
                Texture2D texture = new Texture2D(2, 2);
                texture.LoadImage(imageData);
                
                // Works on a copy of the serialized material, so the shared asset stays unchanged.
                Material newMaterial = new Material(material);
                newMaterial.SetTexture(MainTex, texture);
                newMaterial.SetTexture(EmissionMap, texture);
                
                MaterialSwitch materialSwitch = GetComponent<MaterialSwitch>();
                
                if (fromSave)
                {
                    // Restore path: no command is issued, and the material is set directly.
                    if (materialSwitch != null && useMaterialSwitch)
                    {
                        materialSwitch.newMaterial = newMaterial;
                    }
                    else
                    {
                        // Renderer.materials returns a new array, so the slot is changed on that
                        // array and the whole array is assigned back. FurniturePiece's own
                        // materials list is then updated to the same material.
                        Material[] rendererMaterials = _renderer.materials;
                        rendererMaterials[index] = newMaterial;
                        _renderer.materials = rendererMaterials;

                        _renderer.gameObject.GetComponent<FurniturePiece>().materials[index] = newMaterial;
                    }

                    return;
                }
                
                // User path: hands the base material, new material, slot and switch settings to
                // ImageUploadCommand through CommandInvoker.
                CommandInvoker.ExecuteCommand(new ImageUploadCommand(_renderer, material, newMaterial, index, materialSwitch, useMaterialSwitch), true);
            }
            catch (Exception e)
            {
                Debug.LogError($"Unexpected error while setting image: {e}");
            }
        }
    }
}
