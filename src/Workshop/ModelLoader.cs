/*
 * Loads a model file with TriLib and rebuilds it as a hidden object passed to
 * FurnitureSoGenerator. The model stays hidden until its materials load. Then its first child's
 * mesh and materials are copied onto a new object, and that child's own children become invisible
 * collider parts. Name markers swap materials for transparent or emission copies, and the tags
 * chosen in LoadModel pick the layer.
 */
using System;
using System.Linq;
using GeneralSystems;
using TriLibCore;
using TriLibCore.Interfaces;
using UnityEngine;

namespace Steam.Workshop
{
    public class ModelLoader : MonoBehaviour
    {
        public static ModelLoader instance;
        [SerializeField] private Material transparentMaterial;
        [SerializeField] private Material emissionMaterial;
        private static readonly int EmissionColor = Shader.PropertyToID("_EmissionColor");
        private string[] _tags = Array.Empty<string>();
        private string _fileName;

        private void Awake() => instance = this;

        /// <summary>
        /// Tags and file name are kept in fields because CreatePrefab reads them later, when the
        /// materials callback fires.
        /// </summary>
        public void LoadModel(string modelPath, string fileName, string[] tags)
        {
            var assetLoaderOptions = AssetLoader.CreateDefaultLoaderOptions(false, false);
            assetLoaderOptions.ReadEnabled = true;
            AssetLoader.LoadModelFromFile(modelPath, OnLoad, OnMaterialsLoad, OnProgress, OnError, null,
                assetLoaderOptions, null, false, null, false);
            _tags = tags;
            _fileName = fileName;
        }

        private void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
        {
        }

        private void OnError(IContextualizedError contextualizedError)
        {
            Debug.Log(contextualizedError);
            SteamWorkshop.singleton.fetchedContent = true;
        }

        private void OnLoad(AssetLoaderContext assetLoaderContext) => assetLoaderContext.RootGameObject.SetActive(false);

        private void OnMaterialsLoad(AssetLoaderContext assetLoaderContext)
        {
            var obj = assetLoaderContext.RootGameObject;
            obj.SetActive(true);
            CreatePrefab(obj);
        }

        private void CreatePrefab(GameObject obj)
        {
            // The root's first child is expected to hold the main mesh and renderer, with its
            // children as extra surface parts.
            var spinObj = obj.transform.GetChild(0);
            var newObj = new GameObject();
            // Each part is a cube given the child's mesh, a MeshCollider and a disabled renderer,
            // so it collides without drawing.
            for (var i = 0; i < spinObj.transform.childCount; i++)
            {
                var child = spinObj.transform.GetChild(i);
                var primitiveObj = GameObject.CreatePrimitive(PrimitiveType.Cube);
                primitiveObj.GetComponent<MeshFilter>().sharedMesh = child.GetComponent<MeshFilter>().sharedMesh;
                Destroy(primitiveObj.GetComponent<BoxCollider>());
                primitiveObj.AddComponent<MeshCollider>();
                primitiveObj.GetComponent<MeshRenderer>().enabled = false;
                // newObj sits at the origin with no rotation or scale, so these values survive
                // parenting, and the later ×100 scale applies to the parts too.
                primitiveObj.transform.localPosition = child.localPosition;
                primitiveObj.transform.localScale = child.localScale;
                primitiveObj.transform.localRotation = child.localRotation;
                primitiveObj.layer = LayerMask.NameToLayer("AditionalSurface");
                primitiveObj.transform.parent = newObj.transform;
            }

            var meshRend = newObj.AddComponent<MeshRenderer>();
            var meshFilter = newObj.AddComponent<MeshFilter>();
            meshFilter.sharedMesh = spinObj.GetComponent<MeshFilter>().sharedMesh;
            meshRend.sharedMaterials = spinObj.GetComponent<Renderer>().sharedMaterials;
            var newMaterials = meshRend.sharedMaterials;
            // Example: a material named Wood_TRANSPARENT_40 gives 40, so the transparent copy gets
            // alpha 40 / 100 = 0.4. Names with no parsable number keep their material.
            for (var i = 0; i < meshRend.sharedMaterials.Length; i++)
            {
                if (!TryParseSubstring(meshRend.sharedMaterials[i].name, "TRANSPARENT_", out var parsedValue)) continue;
                var mat = new Material(transparentMaterial);
                var color = mat.color;
                color.a = (float)parsedValue / 100;
                mat.color = color;
                newMaterials[i] = mat;
            }

            meshRend.sharedMaterials = newMaterials;

            // EMISSION names get an emission copy with the original colour and three times that
            // colour as emission; other materials have emission switched off.
            for (var i = 0; i < meshRend.sharedMaterials.Length; i++)
            {
                if (meshRend.sharedMaterials[i].name.Contains("EMISSION"))
                {
                    var mat = new Material(emissionMaterial);
                    var color = meshRend.sharedMaterials[i].color;
                    mat.color = color;
                    mat.SetColor(EmissionColor, color * 3f);
                    newMaterials[i] = mat;
                }
                else
                {
                    meshRend.sharedMaterials[i].DisableKeyword("_EMISSION");
                }
            }

            meshRend.materials = newMaterials;

            meshRend.renderingLayerMask = 7;

            var newMeshCollider = newObj.AddComponent<MeshCollider>();
            newMeshCollider.cookingOptions = MeshColliderCookingOptions.None;
            // The "Carpet/Mouse pad" tag selects the Carpets layer; any other tags select
            // Furniture.
            newObj.layer = LayerMask.NameToLayer(_tags.Contains("Carpet/Mouse pad") ? "Carpets" : "Furniture");
            newObj.transform.localScale = Vector3.one * 100;
            obj.SetActive(false);
            newObj.SetActive(false);
            FurnitureSoGenerator.instance.GenerateSo(newObj, _fileName, _tags);
            newObj.GetComponent<MeshCollider>().enabled = false;
        }

        /// <summary>
        /// Parses up to three characters after the first ordinal match. For example,
        /// "TRANSPARENT_075" gives 75 and "TRANSPARENT_5" gives 5, while a missing match returns
        /// false with -1.
        /// </summary>
        private bool TryParseSubstring(string inputString, string substring, out int parsedValue)
        {
            parsedValue = -1;
            var startIndex = inputString.IndexOf(substring, StringComparison.Ordinal);
            if (startIndex < 0)
                return false;
            startIndex += substring.Length;
            return int.TryParse(inputString.Substring(startIndex, Math.Min(3, inputString.Length - startIndex)), out parsedValue);
        }
    }
}
