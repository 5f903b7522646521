/*
 * Asset describing a floor material: string ID, icon sprite, Unity material and a new flag.
 */
using UnityEngine;

namespace RoomCustomization
{
    [CreateAssetMenu]
    public class FloorMaterialsData : ScriptableObject
    {
        public Sprite materialIcon;

        public string materialID;
        public Material material;
        public bool isNew;
    }
}
