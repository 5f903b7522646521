/*
 * Asset describing a wall material: string ID, icon sprite, Unity material, a recolor flag and a
 * new flag.
 */
using UnityEngine;

namespace RoomCustomization
{
    [CreateAssetMenu]
    public class WallMaterialsData : ScriptableObject
    {
        public Sprite materialIcon;

        public string materialID;
        public Material material;
        public bool canChangeColor;
        public bool isNew;
    }
}
