/*
 * Saves and loads game state as one JSON file per ISavable component found in the scene. SaveGame
 * asks each savable for its data and writes it to a file named after the data's runtime type.
 * LoadGame reads the file for each SaveDataType and passes the result, or null, to Load. Global
 * types share one folder, and all other types go under the current slot's folder. Startup waits
 * for Workshop items or for Steam to be unavailable, then restores the stored slot and loads
 * everything. Switching slots saves, switches and reloads the non-global data. Update runs an
 * optional autosave timer with an early warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Saving.SaveFiles;
using UnityEngine;

namespace Saving
{
    public class SaveManager : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake; if several managers exist, the last one to wake wins.
        /// </summary>
        public static SaveManager instance;

        public static event Action OnSave;
        public static event Action OnGameLoaded;
        public static event Action OnLoadingStarted;
        public static event Action OnSaveSlotChanged;
        public static event Action OnBeforeSaveSlotChanged;
        public static event Action OnBeforeAutoSave;

        /// <summary>
        /// Starts at 1 and is replaced at startup by the stored slot when that value is positive.
        /// </summary>
        public static int CurrentSaveSlot { get; private set; } = 1;
        /// <summary>
        /// False while loading or switching slots; autosave and the quit-time save both require it.
        /// </summary>
        public static bool GameLoaded { get; private set; }

        /// <summary>
        /// Seconds before an autosave at which OnBeforeAutoSave fires.
        /// </summary>
        private const float BEFORE_AUTOSAVE_TIME = 30f;
        private const string SAVES_FOLDER = "saves";
        private const string GLOBAL_FOLDER = "global";

        /// <summary>
        /// These types live in the shared "global" folder, and a slot switch does not reload them.
        /// </summary>
        private static readonly Type[] GlobalSaves =
        {
            typeof(SettingsSave), typeof(LanguageSave), typeof(SaveSlotsSave), typeof(AudioSave), typeof(CurrentSaveSlotSave)
        };

        /// <summary>
        /// Position in this list sets the Load and Save order. Types that are not listed sort at
        /// index 9, alongside FurnitureSave, and keep their scene order among themselves.
        /// </summary>
        private static readonly Type[] LoadOrder =
        {
            typeof(SettingsSave), typeof(LanguageSave), typeof(SaveSlotsSave), typeof(LinesSave), typeof(WallsSave),
            typeof(FloorSave), typeof(PlaneSave), typeof(WindowsSave), typeof(WeatherSave), typeof(FurnitureSave)
        };

        /// <summary>
        /// No type names are written, so each file is read back as the type the caller asks for.
        /// Replace rebuilds collections instead of adding to their defaults, and enums are stored
        /// as names.
        /// </summary>
        private static readonly JsonSerializerSettings JsonSettings = new()
        {
            TypeNameHandling = TypeNameHandling.None,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Formatting = Formatting.Indented,
            Converters = { new StringEnumConverter() }
        };

        /// <summary>
        /// Seconds between autosaves; 0 or less, which is the default until SetAutoSaveFrequency is
        /// called, turns autosave off.
        /// </summary>
        private float _autoSaveInterval;
        private float _autoSaveTimer;
        private bool _autoSaveWarned;
        private bool _workshopItemsFetched;

        private void Awake()
        {
            instance = this;
            SteamWorkshop.OnAllItemsDownloaded += SetWorkshopItemsFetched;
        }

        private void SetWorkshopItemsFetched() => _workshopItemsFetched = true;

        private void Start()
        {
            StartCoroutine(LoadingGame());
        }

        private IEnumerator LoadingGame()
        {
            // Delays loading by at least one frame, so components that start in the same frame run
            // their Start first.
            yield return null;
            // Also proceeds when Steam is not initialized or the user is offline; short-circuiting
            // means BLoggedOn is only called once Steam is initialized.
            yield return new WaitUntil(() => _workshopItemsFetched || !SteamManager.Initialized || !Steamworks.SteamUser.BLoggedOn());

            // CurrentSaveSlotSave is global, so this read does not depend on the current slot.
            CurrentSaveSlotSave slotSave = (CurrentSaveSlotSave)ReadSave(typeof(CurrentSaveSlotSave));

            // A missing or unreadable file, or a slot of 0 or less, keeps slot 1.
            if (slotSave != null && slotSave.CurrenSaveSlot > 0)
                CurrentSaveSlot = slotSave.CurrenSaveSlot;

            LoadGame(true);
        }

        public void ChangeCurrentSaveSlot(int slot)
        {
            StartCoroutine(ChangingSaveSlot(slot));
        }

        /// <summary>
        /// The old slot is saved while CurrentSaveSlot still points at it. Clearing GameLoaded then
        /// blocks autosave and the quit-time save until the new slot's load finishes a frame later.
        /// Global data is not reloaded.
        /// </summary>
        private IEnumerator ChangingSaveSlot(int slot)
        {
            SaveGame();
            OnBeforeSaveSlotChanged?.Invoke();

            CurrentSaveSlot = slot;
            WriteSave(new CurrentSaveSlotSave { CurrenSaveSlot = slot });
            GameLoaded = false;
            OnSaveSlotChanged?.Invoke();

            yield return null;

            LoadGame(false);
        }

        /// <summary>
        /// Example: 5 minutes gives a 300-second interval with a warning at 270 s; a 15-second
        /// interval warns on the first frame.
        /// </summary>
        public void SetAutoSaveFrequency(float minutes)
        {
            _autoSaveInterval = minutes * 60f;
            _autoSaveTimer = 0;
            _autoSaveWarned = false;
        }

        private void Update()
        {
            if (!GameLoaded || _autoSaveInterval <= 0)
                return;

            _autoSaveTimer += Time.deltaTime;

            // The flag limits the warning to once per cycle.
            if (!_autoSaveWarned && _autoSaveTimer >= _autoSaveInterval - BEFORE_AUTOSAVE_TIME)
            {
                _autoSaveWarned = true;
                OnBeforeAutoSave?.Invoke();
            }

            if (_autoSaveTimer < _autoSaveInterval)
                return;

            _autoSaveTimer = 0;
            _autoSaveWarned = false;
            SaveGame();
        }

        public void SaveGame()
        {
            // Fires before any savable is asked for its data.
            OnSave?.Invoke();
            Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, SAVES_FOLDER));

            foreach (ISavable savable in FindSavables())
            {
                // Each savable is handled separately, so one that throws is logged and the others
                // are still written.
                try
                {
                    WriteSave(savable.Save());
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            // The slot number is written after all the savables.
            WriteSave(new CurrentSaveSlotSave { CurrenSaveSlot = CurrentSaveSlot });
        }

        private void LoadGame(bool withGlobal)
        {
            GameLoaded = false;
            OnLoadingStarted?.Invoke();

            // With withGlobal false, global types are skipped so settings survive a slot switch.
            foreach (ISavable savable in FindSavables().Where(savable => withGlobal || !IsGlobal(savable.SaveDataType)))
            {
                try
                {
                    // Load receives null when the file is missing or unreadable; I/O errors from
                    // ReadSave are caught and logged here.
                    savable.Load(ReadSave(savable.SaveDataType));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            // A fresh load resets the timer, so the next autosave waits a full interval.
            _autoSaveTimer = 0;
            _autoSaveWarned = false;
            GameLoaded = true;
            OnGameLoaded?.Invoke();
        }

        private static IEnumerable<ISavable> FindSavables()
        {
            // Inactive objects are included. ToList fixes the order once, and OrderBy is stable.
            return FindObjectsOfType<MonoBehaviour>(true).OfType<ISavable>().OrderBy(savable =>
            {
                int index = Array.IndexOf(LoadOrder, savable.SaveDataType);
                return index < 0 ? LoadOrder.Length - 1 : index;
            }).ToList();
        }

        private static bool IsGlobal(Type type) => GlobalSaves.Contains(type);

        private static string GetPath(Type type)
        {
            // Example: slot 2 FurnitureSave goes to saves/slot2/FurnitureSave.json, while
            // SettingsSave goes to saves/global/SettingsSave.json, both under persistentDataPath.
            string folder = IsGlobal(type) ? GLOBAL_FOLDER : "slot" + CurrentSaveSlot;
            return Path.Combine(Application.persistentDataPath, SAVES_FOLDER, folder, type.Name + ".json");
        }

        private static void WriteSave(object data)
        {
            // A null from Save writes nothing and leaves any existing file in place.
            if (data == null)
                return;

            // The file name comes from the data's runtime type, so it must match the savable's
            // SaveDataType or LoadGame will not find it.
            string path = GetPath(data.GetType());
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(data, JsonSettings));
        }

        private static object ReadSave(Type type)
        {
            string path = GetPath(type);

            if (!File.Exists(path))
                return null;

            try
            {
                return JsonConvert.DeserializeObject(File.ReadAllText(path), type, JsonSettings);
            }
            catch (JsonException e)
            {
                Debug.LogError($"Save file {path} is unreadable: {e.Message}");
                return null;
            }
        }

        private void OnApplicationQuit()
        {
            // Skipped until a load has completed, so state that was never loaded is not written
            // over the save files.
            if (GameLoaded)
                SaveGame();
        }

        private void OnDestroy()
        {
            // Removes the handler so the static Workshop event no longer references this destroyed
            // manager.
            SteamWorkshop.OnAllItemsDownloaded -= SetWorkshopItemsFetched;
        }
    }
}
