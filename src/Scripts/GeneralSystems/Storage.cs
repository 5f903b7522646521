using System.Collections.Generic;
using Audio;
using CameraSystems;
using Placing;
using RoomCreation;
using RoomCustomization;
using Steamworks;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Rendering;
using Weather;

namespace GeneralSystems
{
    /// <summary>
    /// Static lookup tables for game data, filled once from Resources folders on Awake, with
    /// getters that read by key.
    /// </summary>
    public class Storage : MonoBehaviour
    {
        /// <summary>
        /// These tables are static, so they outlive this component and are shared by all instances.
        /// </summary>
        private static readonly Dictionary<WallType, WallData> Walls = new Dictionary<WallType, WallData>();

        private static readonly Dictionary<string, PlaceableObjectsData> Objects =
            new Dictionary<string, PlaceableObjectsData>();

        private static readonly Dictionary<string, WallMaterialsData> WallMaterials =
            new Dictionary<string, WallMaterialsData>();

        private static readonly Dictionary<string, FloorMaterialsData> FloorMaterials =
            new Dictionary<string, FloorMaterialsData>();

        private static readonly Dictionary<int, DoorData> Doors = new Dictionary<int, DoorData>();

        private static readonly Dictionary<int, WindowData> Windows = new Dictionary<int, WindowData>();

        private static readonly Dictionary<WeatherType, WeatherData> Weathers =
            new Dictionary<WeatherType, WeatherData>();

        private static readonly Dictionary<AudioClipType, AudioClipData> AudioClips =
            new Dictionary<AudioClipType, AudioClipData>();

        private static readonly Dictionary<int, WindowViewData> WindowViews =
            new Dictionary<int, WindowViewData>();

        public static Storage instance;

        public Material transparentMaterial;

        /// <summary>
        /// Every table is filled with Add, so a second Awake re-adding the same keys throws.
        /// </summary>
        private void Awake()
        {
            InitializeStorage();
        }

        private void InitializeStorage()
        {
            instance = this;

            // Each name must match the Resources subfolder holding that asset type. An empty or
            // absent folder just leaves its table empty.
            var walls = Resources.LoadAll<WallData>("Walls");
            var furnitures = Resources.LoadAll<PlaceableObjectsData>("Objects");
            var wallMaterials = Resources.LoadAll<WallMaterialsData>("WallMaterials");
            var floorMaterials = Resources.LoadAll<FloorMaterialsData>("FloorMaterials");
            var doors = Resources.LoadAll<DoorData>("Doors");
            var windows = Resources.LoadAll<WindowData>("Windows");
            var weathers = Resources.LoadAll<WeatherData>("Weather");
            var audioClips = Resources.LoadAll<AudioClipData>("AudioClips");
            var windowViews = Resources.LoadAll<WindowViewData>("WindowViews");

            var listCount = walls.Length;

            // Add throws on a duplicate key, so two assets sharing a key stop initialization here
            // and leave the later tables unfilled.
            for (var i = 0; i < listCount; i++)
            {
                Walls.Add(walls[i].wallType, walls[i]);
            }

            listCount = furnitures.Length;

            for (var i = 0; i < listCount; i++)
            {
                // Keyed by objectName, the same key that AddWorkshopFurniture and
                // IsObjectInStorage use.
                Objects.Add(furnitures[i].objectName, furnitures[i]);
            }

            listCount = wallMaterials.Length;

            for (var i = 0; i < listCount; i++)
            {
                WallMaterials.Add(wallMaterials[i].materialID, wallMaterials[i]);
            }

            listCount = floorMaterials.Length;

            for (var i = 0; i < listCount; i++)
            {
                FloorMaterials.Add(floorMaterials[i].materialID, floorMaterials[i]);
            }

            listCount = doors.Length;

            for (var i = 0; i < listCount; i++)
            {
                Doors.Add(doors[i].doorID, doors[i]);
            }

            listCount = windows.Length;

            for (var i = 0; i < listCount; i++)
            {
                Windows.Add(windows[i].windowID, windows[i]);
            }

            listCount = weathers.Length;

            for (var i = 0; i < listCount; i++)
            {
                Weathers.Add(weathers[i].weatherType, weathers[i]);
            }

            listCount = audioClips.Length;

            for (var i = 0; i < listCount; i++)
            {
                AudioClips.Add(audioClips[i].type, audioClips[i]);
            }

            listCount = windowViews.Length;
            
            for (var i = 0; i < listCount; i++)
            {
                WindowViews.Add(windowViews[i].id, windowViews[i]);
            }
        }

        /// <summary>
        /// The getters index directly, so an unknown key throws KeyNotFoundException. Check with
        /// the matching Is...InStorage method where one exists.
        /// </summary>
        public static GameObject GetWallPrefab(WallType type) => Walls[type].normalPrefab;

        public static AssetReferenceGameObject GetObjectPrefab(string objectName) => Objects[objectName].prefab;

        public static GameObject GetObjectDefaultPrefab(string objectName) => Objects[objectName].prefabDefault;

        public static Vector3 GetObjectDefaultRotation(string objectName) => Objects[objectName].defaultRotation;

        public static Vector3 GetMirrorAxis(string objectName) => Objects[objectName].mirrorAxis;

        public static LayerMask GetObjectPlaceableSurfaces(string objectName) => Objects[objectName].surfaceToPlace;

        public static LayerMask GetObjectCollideSurface(string objectName) => Objects[objectName].collideSurface;

        public static Sprite GetObjectIcon(string objectName) => Objects[objectName].objectIcon;

        public static int GetObjectUnColorableMaterials(string objectName) =>
            Objects[objectName].unColorableMaterials;

        public static bool GetObjectRequireDlc(string objectName) => Objects[objectName].requireDlc;

        public static AppId_t GetObjectDlcAppID(string objectName) => Objects[objectName].dlcAppID;

        public static bool GetItemIsNew(string objectName) => Objects[objectName].isNew;

        public static bool GetItemIsUpdated(string objectName) => Objects[objectName].isUpdated;

        public static bool GetItemLockScaleX(string objectName) => Objects[objectName].lockScaleX;

        public static bool GetItemLockScaleY(string objectName) => Objects[objectName].lockScaleY;

        public static bool GetItemLockScaleZ(string objectName) => Objects[objectName].lockScaleZ;

        public static bool GetItemExcludeFromRealSizeScale(string objectName) => Objects[objectName].excludeFromRealSizeScale;

        public static Material GetWallMaterial(string id) => WallMaterials[id].material;

        public static Sprite GetWallMaterialIcon(string id) => WallMaterials[id].materialIcon;

        public static bool GetWallMaterialsIsChangeable(string id) => WallMaterials[id].canChangeColor;

        public static bool GetWallMaterialIsNew(string id) => WallMaterials[id].isNew;

        public static Material GetFloorMaterial(string id) => FloorMaterials[id].material;

        public static Sprite GetFloorMaterialIcon(string id) => FloorMaterials[id].materialIcon;

        public static bool GetFloorMaterialIsNew(string id) => FloorMaterials[id].isNew;
        
        public static Sprite GetDoorIcon(int id) => Doors[id].doorIcon;

        public static Sprite GetWindowIcon(int id) => Windows[id].windowIcon;

        public static int GetSunLightTemperature(WeatherType type) => Weathers[type].sunLightTemperature;

        public static int GetRoomLightTemperature(WeatherType type) => Weathers[type].roomLightTemperature;

        public static float GetSunIntensity(WeatherType type) => Weathers[type].sunIntensity;

        public static float GetRoomLightIntensityMultiplier(WeatherType type) =>
            Weathers[type].roomLightIntensityMultiplier;

        public static Color GetSunLightColor(WeatherType type) => Weathers[type].sunLightColor;

        public static Color GetRoomLightColor(WeatherType type) => Weathers[type].roomLightColor;

        public static Color GetGodRaysColor(WeatherType type) => Weathers[type].godRaysColor;

        public static VolumeProfile GetVolumeProfile(WeatherType type) => Weathers[type].volumeProfile;

        public static Sprite GetWeatherIcon(WeatherType type) => Weathers[type].weatherIcon;

        /// <summary>
        /// Indexes the current view's textures by the enum's integer value, so each view's array
        /// must follow WeatherType's order and cover every value used.
        /// </summary>
        public static Texture GetStreetTexture(WeatherType type) =>
            WindowViews[WindowViewCustomization.CurrentViewID].windowViews[(int) type];

        public static Sprite GetViewIcon(int id) => WindowViews[id].viewIcon;

        public static AudioClip GetAudioClip(AudioClipType type) => AudioClips[type].clip;

        public static float GetAudioMaxVolume(AudioClipType type) => AudioClips[type].maxVolume;

        public static float GetAudioMinVolume(AudioClipType type) => AudioClips[type].minVolume;

        public static float GetAudioMaxPitch(AudioClipType type) => AudioClips[type].maxPitch;

        public static float GetAudioMinPitch(AudioClipType type) => AudioClips[type].minPitch;

        /// <summary>
        /// Null is ignored and an existing entry with the same name is kept, so the first
        /// registration wins.
        /// </summary>
        public static void AddWorkshopFurniture(PlaceableObjectsData placeableObjectsData)
        {
            if (placeableObjectsData == null) return;
            if (!Objects.ContainsKey(placeableObjectsData.objectName))
            {
                Objects.Add(placeableObjectsData.objectName, placeableObjectsData);
            }
        }

        public static void AddWorkshopWallPaper(WallMaterialsData wallMaterialsData)
        {
            if (wallMaterialsData == null) return;
            if (!WallMaterials.ContainsKey(wallMaterialsData.materialID))
            {
                WallMaterials.Add(wallMaterialsData.materialID, wallMaterialsData);
            }
        }

        public static void AddWorkshopFloor(FloorMaterialsData floorMaterialsData)
        {
            if (floorMaterialsData == null) return;
            if (!FloorMaterials.ContainsKey(floorMaterialsData.materialID))
            {
                FloorMaterials.Add(floorMaterialsData.materialID, floorMaterialsData);
            }
        }

        /// <summary>
        /// Same rule as the workshop variant: null is ignored and the first registration of an ID
        /// is kept.
        /// </summary>
        public static void AddCustomWallPaper(WallMaterialsData wallMaterialsData)
        {
            if (wallMaterialsData == null) return;
            if (!WallMaterials.ContainsKey(wallMaterialsData.materialID))
            {
                WallMaterials.Add(wallMaterialsData.materialID, wallMaterialsData);
            }
        }

        public static void AddCustomFloor(FloorMaterialsData floorMaterialsData)
        {
            if (floorMaterialsData == null) return;
            if (!FloorMaterials.ContainsKey(floorMaterialsData.materialID))
            {
                FloorMaterials.Add(floorMaterialsData.materialID, floorMaterialsData);
            }
        }

        /// <summary>
        /// Use before the getters when a key may be absent.
        /// </summary>
        public static bool IsObjectInStorage(string objName) => Objects.ContainsKey(objName);

        public static bool IsWallpaperInStorage(string materialID) => WallMaterials.ContainsKey(materialID);

        public static bool IsFloorInStorage(string materialID) => FloorMaterials.ContainsKey(materialID);
    }
}
