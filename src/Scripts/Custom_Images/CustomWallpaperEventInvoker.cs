/*
 * Static relay between the wallpaper upload UI and listeners: one method broadcasts a saved JSON
 * path and the other a deleted wallpaper object; with no subscribers, both do nothing.
 */
using System;
using UnityEngine;

namespace CustomImagesUpload
{
    public static class CustomWallpaperEventInvoker
    {
        public static event Action<string> OnWallpaperSaved;
        public static event Action<GameObject> OnWallpaperDeleted;

        public static void WallpaperSaved(string jsonPath)
        {
            OnWallpaperSaved?.Invoke(jsonPath);
        }

        public static void WallpaperDeleted(GameObject wallpaper)
        {
            OnWallpaperDeleted?.Invoke(wallpaper);
        }
    }
}
