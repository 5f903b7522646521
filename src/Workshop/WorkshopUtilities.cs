/*
 * Loads one image from a folder as a texture, taking png files first, then jpg, then jpeg.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Steam.Workshop
{
    public class WorkshopUtilities : MonoBehaviour
    {
        public static Texture2D GetImageFromFolder(string path)
        {
            var directory = new DirectoryInfo(path);
            var files = new List<FileInfo>();
            files.AddRange(directory.GetFiles("*.png"));
            files.AddRange(directory.GetFiles("*.jpg"));
            files.AddRange(directory.GetFiles("*.jpeg"));
            // The folder must contain at least one such image; LoadImage resizes the 1×1 texture.
            var textureName = files[0].Name;
            var fileData = File.ReadAllBytes(path + "/" + textureName);
            var tex = new Texture2D(1, 1);
            tex.LoadImage(fileData);
            
            return tex;
        }
    }
}
