/*
 * Serializable walls save. Walls and columns each have a position list plus nested lists that give
 * every entry its own material IDs and colors. The other lists hold material IDs and colors for
 * walls, columns and children as flat lists.
 */
using System.Collections.Generic;
using GeneralSystems.Commands;
using RoomCreation;
using UnityEngine;

namespace Saving.SaveFiles
{
    [System.Serializable]
    public class WallsSave
    {
        public List<Vector3> wallPositions = new List<Vector3>();
        public List<List<string>> materialIDsNew = new List<List<string>>();
        public List<List<ColorSavable>> colorsNew = new List<List<ColorSavable>>();
        
        public List<Vector3> columnPositions = new List<Vector3>();
        public List<List<string>> columnMaterialIDsNew = new List<List<string>>();
        public List<List<ColorSavable>> columnColorsNew = new List<List<ColorSavable>>();
        
        public List<string> materialIDs = new List<string>();
        public List<string> columnsMaterialIDs = new List<string>();
        
        public List<ColorSavable> colors = new List<ColorSavable>();
        public List<ColorSavable> columnColors = new List<ColorSavable>();
        public List<ColorSavable> childColors = new List<ColorSavable>();

    }
}
