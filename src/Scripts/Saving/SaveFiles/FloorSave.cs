/*
 * Serializable floor state: tile positions and, at the same index, each tile's material ID and
 * color lists, plus a single material ID with its color; a non-empty floorMaterialID switches
 * FloorSaveLoad to the single-material path.
 */
using System;
using System.Collections.Generic;
using Placing;
using RoomCreation;
using UnityEngine;

namespace Saving.SaveFiles
{
    [Serializable]
    public class FloorSave
    {
        public List<Vector3> floorTilesPositions = new();
        
        public List<List<string>> materialIDsNew = new();
        public List<List<ColorSavable>> colorsNew = new();
        
        public string floorMaterialID;
        
        public ColorSavable color = new(1, 1, 1, 1);
    }
}
