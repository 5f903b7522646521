/*
 * Keeps downloaded furniture folders in step with Workshop subscriptions. At Start, if logged into
 * Steam, it records existing furniture folders as unconfirmed and requests subscribed items. Each
 * downloaded item tagged furniture confirms its folder. When all downloads finish, folders still
 * unconfirmed are deleted along with their matching .bin files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GeneralSystems;
using UnityEngine;

namespace Steam.Workshop
{
    public class WorkshopDownloader : MonoBehaviour
    {
        private const string FURNITURE_DIRECTORY_PATH = "/Furniture/Workshop/";
        private const string FURNITURE_BINARY_PATH = "WorkshopItems/";
        /// <summary>
        /// Keys are full paths, built the same way in GetExistingItems and SetDirectoryExistence,
        /// so lookups match.
        /// </summary>
        private Dictionary<string, bool> _existingFurnitureDirectories = new Dictionary<string, bool>();

        private void Awake()
        {
            SteamWorkshop.OnItemDownloaded += SetDirectoryExistence;
            SteamWorkshop.OnAllItemsDownloaded += ClearAllUnExistingDirectories;
        }

        private void Start() => DownloadSubscribedItems();

        private void DownloadSubscribedItems()
        {
            // Without a logged-on Steam user, nothing is recorded or requested.
            if (!Steamworks.SteamUser.BLoggedOn()) return;
            GetExistingItems(FURNITURE_DIRECTORY_PATH, _existingFurnitureDirectories);
            SteamWorkshop.singleton.GetSubscribedItems();
        }

        private void GetExistingItems(string downloadDirectoryPath, Dictionary<string, bool> collection)
        {
            if (!Directory.Exists(Application.dataPath + downloadDirectoryPath))
                Directory.CreateDirectory(Application.dataPath + downloadDirectoryPath);
            foreach (var existingPath in Directory.GetDirectories(Application.dataPath + downloadDirectoryPath))
                collection.Add(existingPath, false);
        }

        private void SetDirectoryExistence(string item, string[] tags)
        {
            if (tags.Contains("furniture"))
            {
                _existingFurnitureDirectories[Application.dataPath + FURNITURE_DIRECTORY_PATH + item] = true;
            }
        }

        private void ClearAllUnExistingDirectories() => ClearUnExistingDirectories(_existingFurnitureDirectories, FURNITURE_BINARY_PATH);

        private void ClearUnExistingDirectories(Dictionary<string,bool> collection, string binaryDirectoryPath)
        {
            // Example: a key ending in /Furniture/Workshop/123 gives id 123, so
            // WorkshopItems/123.bin is also deleted if present.
            foreach (var element in collection.Where(element => !element.Value))
            {
                Directory.Delete(element.Key, true);
                string[] splitDirectories = element.Key.Split('/');
                string id = splitDirectories[splitDirectories.Length - 1];
                if (File.Exists(binaryDirectoryPath + id + ".bin"))
                    File.Delete(binaryDirectoryPath + id + ".bin");
            }
        }

        /// <summary>
        /// The events are static, so unsubscribing stops them from calling a destroyed object.
        /// </summary>
        private void OnDestroy()
        {
            SteamWorkshop.OnItemDownloaded -= SetDirectoryExistence;
            SteamWorkshop.OnAllItemsDownloaded -= ClearAllUnExistingDirectories;
        }
    }
}
