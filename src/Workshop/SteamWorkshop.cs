/*
 * Uploads items to the Steam Workshop and loads the user's subscribed items into the game, with
 * each step waiting on a Steamworks call result. An upload writes the data to remote storage and
 * creates an item; UpdateItem then copies the data and image into a folder of their own, sets the
 * title, tags and preview, and submits. Every outcome of an upload ends by unlocking the upload
 * buttons. A download asks how many items are subscribed and queries their details, and a
 * coroutine then takes them one at a time: it downloads if needed, copies the files into game
 * folders by tag, starts the matching loader and waits for fetchedContent. The static events
 * report the item count, each loaded item and the end of the run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Steam.Workshop;
using Steamworks;
using UnityEngine;

public class SteamWorkshop : MonoBehaviour
{
    public static SteamWorkshop singleton;
    public bool fetchedContent;

    private const string FURNITURE_TAG = "furniture";
    private const string WALLPAPER_TAG = "wallpaper";
    private const string FLOOR_TAG = "floor";
    private const string BINARY_EXTENSION = ".bin";
    private const string ITEM_PAGE_URL = "steam://url/CommunityFilePage/";
    private static readonly string[] ModelExtensions = { ".fbx", ".obj", ".gltf", ".glb", ".dae", ".3ds", ".stl", ".ply" };

    private CallResult<CreateItemResult_t> _itemCreated;
    private CallResult<SubmitItemUpdateResult_t> _itemSubmitted;
    private CallResult<SteamUGCQueryCompleted_t> _itemsQueried;
    private Callback<DownloadItemResult_t> _itemDownloaded;
    /// <summary>
    /// Filled by the download callback with every finished item id; DownloadItems removes an id
    /// before requesting it, so an entry left from an earlier download cannot end the wait at once.
    /// </summary>
    private readonly HashSet<PublishedFileId_t> _finishedDownloads = new HashSet<PublishedFileId_t>();

    public static event Action<int> OnItemsDownloadStarted;
    public static event Action<string, string[]> OnItemDownloaded;
    public static event Action OnAllItemsDownloaded;

    private void Awake()
    {
        singleton = this;

        // There is no fixed handler: each SaveToWorkshop passes its own, which carries that
        // upload's arguments.
        _itemCreated = CallResult<CreateItemResult_t>.Create();
        _itemSubmitted = CallResult<SubmitItemUpdateResult_t>.Create(OnItemSubmitted);
        _itemsQueried = CallResult<SteamUGCQueryCompleted_t>.Create(OnItemsQueried);
        _itemDownloaded = Callback<DownloadItemResult_t>.Create(result => _finishedDownloads.Add(result.m_nPublishedFileId));
    }

    #region Upload
    public void SaveToWorkshop(string fileName, byte[] data, string title, string description, string[] tags, string imagePath)
    {
        SteamRemoteStorage.FileWrite(fileName, data, data.Length);
        _itemCreated.Set(SteamUGC.CreateItem(SteamUtils.GetAppID(), EWorkshopFileType.k_EWorkshopFileTypeCommunity),
            (result, ioFailure) => UpdateItem(result, ioFailure, fileName, data, title, description, tags, imagePath));
    }

    private void UpdateItem(CreateItemResult_t result, bool ioFailure, string fileName, byte[] data, string title,
        string description, string[] tags, string imagePath)
    {
        // On failure the buttons are unlocked so the user can try again; nothing has been copied
        // yet at this point.
        if (ioFailure || result.m_eResult != EResult.k_EResultOK)
        {
            Debug.LogError("Workshop item was not created: " + result.m_eResult);
            UnlockUploadButtons();
            return;
        }

        //Content: the .bin data and the image, which is also the item's icon in the game
        var contentFolder = Path.Combine(Application.persistentDataPath, "WorkshopUpload", result.m_nPublishedFileId.ToString());
        Directory.CreateDirectory(contentFolder);
        File.WriteAllBytes(Path.Combine(contentFolder, fileName), data);
        File.Copy(imagePath, Path.Combine(contentFolder, Path.GetFileName(imagePath)), true);

        var handle = SteamUGC.StartItemUpdate(SteamUtils.GetAppID(), result.m_nPublishedFileId);
        SteamUGC.SetItemTitle(handle, title);
        SteamUGC.SetItemDescription(handle, description);
        SteamUGC.SetItemTags(handle, tags);
        SteamUGC.SetItemContent(handle, contentFolder);
        SteamUGC.SetItemPreview(handle, imagePath);
        _itemSubmitted.Set(SteamUGC.SubmitItemUpdate(handle, null));
    }

    private void OnItemSubmitted(SubmitItemUpdateResult_t result, bool ioFailure)
    {
        if (ioFailure || result.m_eResult != EResult.k_EResultOK)
        {
            Debug.LogError("Workshop item was not uploaded: " + result.m_eResult);
        }
        else if (result.m_bUserNeedsToAcceptWorkshopLegalAgreement)
        {
            SteamFriends.ActivateGameOverlayToWebPage(ITEM_PAGE_URL + result.m_nPublishedFileId);
        }

        UnlockUploadButtons();
    }

    //Each upload panel (wallpaper, floor) is a MaterialsUploadUI; the static instance is only the last one awoken
    private static void UnlockUploadButtons()
    {
        // The true argument includes inactive panels, so a hidden panel is unlocked too.
        foreach (var panel in FindObjectsOfType<MaterialsUploadUI>(true)) panel.UnlockButton();
    }
    #endregion

    #region Download
    public void GetSubscribedItems()
    {
        var count = SteamUGC.GetNumSubscribedItems();
        var items = new PublishedFileId_t[count];
        // The second call returns how many ids were written, which can be fewer than the first
        // count.
        count = SteamUGC.GetSubscribedItems(items, count);
        OnItemsDownloadStarted?.Invoke((int)count);

        if (count == 0)
        {
            OnAllItemsDownloaded?.Invoke();
            return;
        }

        //The tags tell what each item is
        _itemsQueried.Set(SteamUGC.SendQueryUGCRequest(SteamUGC.CreateQueryUGCDetailsRequest(items, count)));
    }

    private void OnItemsQueried(SteamUGCQueryCompleted_t result, bool ioFailure)
    {
        var items = new List<SteamUGCDetails_t>();
        // An I/O failure skips the loop, but the handle is still released and the coroutine still
        // runs on an empty list, which raises OnAllItemsDownloaded at once.
        for (uint i = 0; !ioFailure && i < result.m_unNumResultsReturned; i++)
        {
            if (SteamUGC.GetQueryUGCResult(result.m_handle, i, out var details) && details.m_eResult == EResult.k_EResultOK)
            {
                items.Add(details);
            }
        }

        SteamUGC.ReleaseQueryUGCRequest(result.m_handle);
        StartCoroutine(DownloadItems(items));
    }

    private IEnumerator DownloadItems(List<SteamUGCDetails_t> items)
    {
        foreach (var item in items)
        {
            var id = item.m_nPublishedFileId;
            var state = (EItemState)SteamUGC.GetItemState(id);
            // Only items that are not installed or that need an update are downloaded; the true
            // argument asks for high priority.
            if (!state.HasFlag(EItemState.k_EItemStateInstalled) || state.HasFlag(EItemState.k_EItemStateNeedsUpdate))
            {
                _finishedDownloads.Remove(id);
                // If DownloadItem refuses, there is no wait, and the install check below decides
                // what happens to the item.
                if (SteamUGC.DownloadItem(id, true)) yield return new WaitUntil(() => _finishedDownloads.Contains(id));
            }

            // Items that are not installed are skipped without OnItemDownloaded, so fewer items
            // may be reported than the count announced at the start.
            if (!SteamUGC.GetItemInstallInfo(id, out _, out var folder, 1024, out _)) continue;

            var itemName = id.ToString();
            // Steam gives the tags as one comma-separated string: "furniture, Floor" becomes
            // furniture and Floor, and these reach the loaders.
            var tags = item.m_rgchTags.Split(',').Select(tag => tag.Trim()).ToArray();
            fetchedContent = false;
            if (!LoadItem(itemName, folder, tags)) continue;

            //The loaders set fetchedContent once the item is in the game
            yield return new WaitUntil(() => fetchedContent);
            OnItemDownloaded?.Invoke(itemName, tags);
        }

        OnAllItemsDownloaded?.Invoke();
    }

    private bool LoadItem(string itemName, string installFolder, string[] tags)
    {
        try
        {
            // Tags are checked in this order, so an item tagged both furniture and wallpaper loads
            // as furniture.
            if (tags.Contains(FURNITURE_TAG))
            {
                var directory = CopyItem(installFolder, "/Furniture/Workshop/", "WorkshopItems/", itemName);
                // Only top-level files are searched, and the extension is lowercased first, so
                // model.FBX counts.
                var model = Directory.GetFiles(directory).FirstOrDefault(file => ModelExtensions.Contains(Path.GetExtension(file).ToLowerInvariant()));
                if (model == null) return false;
                ModelLoader.instance.LoadModel(model, itemName, tags);
            }
            else if (tags.Contains(WALLPAPER_TAG))
            {
                CopyItem(installFolder, "/Wallpapers/Workshop/", "WorkshopWallpapers/", itemName);
                WorkshopWallpaperSoGenerator.instance.GenerateSo(itemName);
            }
            else if (tags.Contains(FLOOR_TAG))
            {
                CopyItem(installFolder, "/Floors/Workshop/", "WorkshopFloors/", itemName);
                WorkshopFloorSoGenerator.instance.GenerateSo(itemName);
            }
            else return false;

            return true;
        }
        catch (Exception e)
        {
            // Any exception during copying or loading is logged, and the item is skipped as not
            // loaded.
            Debug.LogException(e);
            return false;
        }
    }

    //The .bin goes to the binary folder under the item's name, the other files to the item's directory
    private static string CopyItem(string installFolder, string directoryPath, string binaryPath, string itemName)
    {
        var directory = Application.dataPath + directoryPath + itemName;
        Directory.CreateDirectory(directory);
        // binaryPath is relative, so this folder and the .bin copies are resolved against the
        // process working directory, not dataPath.
        Directory.CreateDirectory(binaryPath);
        foreach (var file in Directory.GetFiles(installFolder))
        {
            // For item 123 holding model.fbx and data.bin, the model goes to
            // dataPath/Furniture/Workshop/123/model.fbx and the data to WorkshopItems/123.bin; the
            // extension check is case-sensitive, so a .BIN file stays in the item directory.
            var target = Path.GetExtension(file) == BINARY_EXTENSION
                ? binaryPath + itemName + BINARY_EXTENSION
                : Path.Combine(directory, Path.GetFileName(file));
            File.Copy(file, target, true);
        }

        return directory;
    }
    #endregion

    private void OnDestroy()
    {
        _itemDownloaded?.Dispose();
    }
}
