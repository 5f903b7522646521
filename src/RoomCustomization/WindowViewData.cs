/*
 * Asset that pairs a window view ID and icon with a list of textures.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RoomCustomization
{
    [CreateAssetMenu]
    public class WindowViewData : ScriptableObject
    {
        public int id;
        public Sprite viewIcon;
        public List<Texture> windowViews = new List<Texture>();
    }
}
