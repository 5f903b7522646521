/*
 * Serializable furniture save with one list per property: types, positions, rotations, nested
 * color lists, scales, wall rotations, animation indexes, custom image paths, and active,
 * collision and mirror flags. One light update flag covers the whole save.
 */
using System.Collections.Generic;
using GeneralSystems.Commands;
using Placing;
using UnityEngine;

namespace Saving.SaveFiles
{
    [System.Serializable]
    public class FurnitureSave
    {
        public List<string> furnitureTypes = new List<string>();
        public List<Vector3> positions = new List<Vector3>();
        public List<float> rotations = new List<float>();
        public List<List<ColorSavable>> colors = new List<List<ColorSavable>>();
        public List<Vector3> scales = new List<Vector3>();
        public List<Vector2> wallRotations = new List<Vector2>();
        public List<int> animIndexes = new List<int>();
        public List<string> customImagePaths = new List<string>();
        public List<bool> activeStates = new List<bool>();
        public List<bool> collisionStates = new List<bool>();
        public bool fetchedLightUpdate;
        public List<bool> mirrorStates = new List<bool>();
    }
}
