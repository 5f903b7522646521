/*
 * ScriptableObject asset, created from the editor's asset menu, that describes a placeable object.
 * It holds an addressable and a direct prefab, default rotation, mirror axis, placement and
 * collision layers, scale locks and DLC requirements. OnValidate gives a new GUID string to any
 * asset whose objectName is empty.
 */
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using Steamworks;

namespace Placing
{
    [CreateAssetMenu]
    public class PlaceableObjectsData : ScriptableObject
    {
        public Sprite objectIcon;
        public string  objectName;
        public AssetReferenceGameObject prefab;
        public GameObject prefabDefault;
        public Vector3 defaultRotation;
        public Vector3 mirrorAxis;
        public LayerMask surfaceToPlace;
        public LayerMask collideSurface;
        /// <summary>
        /// Count of materials not open to coloring; its meaning is set by whatever code reads it.
        /// </summary>
        public int unColorableMaterials;
        public bool requireDlc;
        public AppId_t dlcAppID;
        public bool isNew = false;
        public bool isUpdated = false;
        public bool lockScaleX = false;
        public bool lockScaleY = false;
        public bool lockScaleZ = false;
        public bool excludeFromRealSizeScale = false;

        private void OnValidate()
        {
            // Runs in the editor on validation, so any asset with a null or empty name gets a
            // unique ID, and a set name is never overwritten.
            if (String.IsNullOrEmpty(objectName))
            {
                GenerateID();
            }
        }

        void GenerateID()
        {
            objectName = System.Guid.NewGuid().ToString();
        }
    }

}
