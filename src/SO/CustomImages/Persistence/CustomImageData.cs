/*
 * JSON record stored beside each custom image: the PNG file name plus the texture tiling and
 * offset.
 */
using System;
using UnityEngine;

namespace CustomImagesUpload.Persistence
{
    [Serializable]
    public class CustomImageData
    {
        public string imageFileName;
        public Vector2 tiling;
        public Vector2 offset;
    }
}
