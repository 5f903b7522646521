/*
 * Saves a texture as a PNG plus a JSON sidecar that holds its file name, tiling and offset, and
 * deletes such pairs. Both files share one name stem built from the current time. The JSON path is
 * the handle that callers keep.
 */
using System;
using System.IO;
using UnityEngine;

namespace CustomImagesUpload.Persistence
{
    public static class CustomImagePersistence
    {
        public static string Save(string saveFolder, Texture2D texture, Vector2 tiling, Vector2 offset)
        {
            if (texture == null)
            {
                Debug.LogWarning("Cannot save: texture is null.");
                return null;
            }

            if (!Directory.Exists(saveFolder)) Directory.CreateDirectory(saveFolder);

            // The stem is the local time as a Windows file-time count (100-nanosecond ticks),
            // shared by the PNG and JSON names.
            string key = DateTime.Now.ToFileTime().ToString();

            string imageFileName = "custom_" + key + ".png";
            string jsonFileName = "custom_" + key + ".json";

            var imageBytes = texture.EncodeToPNG();
            File.WriteAllBytes(Path.Combine(saveFolder, imageFileName), imageBytes);

            var data = new CustomImageData
            {
                imageFileName = imageFileName,
                tiling = tiling,
                offset = offset
            };

            var json = JsonUtility.ToJson(data, true);
            var jsonFilePath = Path.Combine(saveFolder, jsonFileName);
            File.WriteAllText(jsonFilePath, json);

            Debug.Log("Saved image + data to " + saveFolder);
            
            // Returns the JSON path; the only null return is for a null texture.
            return jsonFilePath;
        }

        /// <summary>
        /// Returns false only when the JSON file does not exist. The image is looked up in the
        /// JSON's folder, and if it is missing, the JSON is still deleted.
        /// </summary>
        public static bool Delete(string jsonPath)
        {
            if (!File.Exists(jsonPath))
            {
                return false;
            }
            
            string directory = Path.GetDirectoryName(jsonPath);

            var data = JsonUtility.FromJson<CustomImageData>(File.ReadAllText(jsonPath));
            var imagePath = Path.Combine(directory, data.imageFileName);
            
            if (File.Exists(imagePath))
            {
                File.Delete(imagePath);
            }
            
            File.Delete(jsonPath);

            return true;
        }
    }
}
