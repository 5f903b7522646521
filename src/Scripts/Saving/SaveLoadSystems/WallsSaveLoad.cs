/*
 * Captures and restores the paint of walls and columns. Save records, first for each wall and then
 * for each column, lists of material IDs and colors, and appends positions in separate passes from
 * WallsPos and ColumnPos, so entry i of each list must refer to the same piece. Load chooses a
 * format: a non-empty materialIDs list means one material and an optional color per piece, applied
 * across all its slots; otherwise each piece is repainted from its own ID and color lists. Pieces
 * whose saved position no longer resolves, or whose materials are missing from storage, keep their
 * current paint.
 */
using System;
using System.Collections.Generic;
using GeneralSystems;
using RoomCreation;
using RoomCreation.Walls;
using Saving.SaveFiles;
using UI.ThemeSwitch;
using UnityEngine;

namespace Saving.SaveLoadSystems
{
    public class WallsSaveLoad : MonoBehaviour, ISavable
    {
        public Type SaveDataType => typeof(WallsSave);
        
        [SerializeField] private Material wallDefaultMaterial;

        public void Load(object data)
        {
            if (data == null)
                return;
            
            WallsSave save = (WallsSave)data;
            
            // Any per-piece single ID selects the single-material format; an empty list falls
            // through to the per-slot lists.
            if (save.materialIDs.Count != 0)
            {
                LoadWallsOld(save);
                return;
            }
            
            LoadWallsNew(save);
        }
        
        private void LoadWallsNew(WallsSave save)
        {
            for (int i = 0; i < save.wallPositions.Count; i++)
            {
                // Walls are found by position, so a wall no longer at a saved position is skipped
                // rather than painted with another wall's data.
                BaseWall wall = RoomCreationManager.instance.GetWall(save.wallPositions[i]);
                
                if (wall == null)
                    continue;

                // All-or-nothing check: one wallpaper ID missing from storage leaves this wall
                // unchanged instead of mixing current and saved materials.
                bool hasMissingMaterial = false;
                
                foreach (string wallMaterialID in save.materialIDsNew[i])
                {
                    if (Storage.IsWallpaperInStorage(wallMaterialID))
                        continue;

                    hasMissingMaterial = true;
                    break;
                }

                if (hasMissingMaterial)
                    continue;

                List<Color> colors = new();

                foreach (ColorSavable colorSavable in save.colorsNew[i])
                    colors.Add(new Color(colorSavable.r, colorSavable.g, colorSavable.b));

                wall.PaintWall(save.materialIDsNew[i], colors, false);
            }

            // Saves with no columns end here; otherwise columns go through the same lookup,
            // storage check and repaint, using their own lists.
            if (save.columnPositions.Count == 0)
                return;
            
            for (int i = 0; i < save.columnPositions.Count; i++)
            {
                BaseWall wall = RoomCreationManager.instance.GetColumn(save.columnPositions[i]);
                
                if (wall == null)
                    continue;

                bool hasMissingMaterial = false;
                
                foreach (string wallMaterialID in save.columnMaterialIDsNew[i])
                {
                    if (Storage.IsWallpaperInStorage(wallMaterialID))
                        continue;

                    hasMissingMaterial = true;
                    break;
                }

                if (hasMissingMaterial)
                    continue;

                List<Color> colors = new();
                
                foreach (ColorSavable colorSavable in save.columnColorsNew[i])
                    colors.Add(new Color(colorSavable.r, colorSavable.g, colorSavable.b));

                wall.PaintWall(save.columnMaterialIDsNew[i], colors, false);
            }
        }
        
        private void LoadWallsOld(WallsSave save)
        {
            for (int i = 0; i < save.wallPositions.Count; i++)
            {
                BaseWall wall = RoomCreationManager.instance.GetWall(save.wallPositions[i]);
                
                if (wall == null)
                    continue;

                // A missing wallpaper skips only this wall, and the loop moves on to the next one.
                if (!Storage.IsWallpaperInStorage(save.materialIDs[i]))
                    continue;
                
                // Starting from the wall's current IDs and colors keeps its slot count.
                List<string> ids = new();
                ids.AddRange(wall.GetWallMaterialIds());

                List<Color> colors = new();
                colors.AddRange(wall.GetWallMaterialColors());

                // The colors list may be shorter than materialIDs. A wall past its end is
                // repainted with its current IDs and colors, so it looks the same; with 4 IDs and
                // 2 colors, walls 2 and 3 keep their paint.
                if (i < save.colors.Count)
                {
                    ColorSavable color = save.colors[i];
                    Color newColor = new Color(color.r, color.g, color.b);

                    // Every slot gets the same saved ID and color, so a wall with 2 slots receives
                    // 2 copies.
                    for (int j = 0; j < ids.Count; j++)
                    {
                        ids[j] = save.materialIDs[i];
                        colors[j] = newColor;
                    }
                }

                wall.PaintWall(ids, colors, false);
            }

            if (save.columnPositions.Count == 0)
                return;
            
            // Columns follow the same rules, using columnsMaterialIDs and columnColors.
            for (int i = 0; i < save.columnPositions.Count; i++)
            {
                BaseWall wall = RoomCreationManager.instance.GetColumn(save.columnPositions[i]);
                
                if (wall == null)
                    continue;

                if (!Storage.IsWallpaperInStorage(save.columnsMaterialIDs[i]))
                    continue;
                
                List<string> ids = new();
                ids.AddRange(wall.GetWallMaterialIds());

                List<Color> colors = new();
                colors.AddRange(wall.GetWallMaterialColors());
                
                if (i < save.columnColors.Count)
                {
                    ColorSavable color = save.columnColors[i];
                    Color newColor = new Color(color.r, color.g, color.b);

                    for (int j = 0; j < ids.Count; j++)
                    {
                        ids[j] = save.columnsMaterialIDs[i];
                        colors[j] = newColor;
                    }
                }

                wall.PaintWall(ids, colors, false);
            }
        }

        public object Save()
        {
            WallsSave save = new WallsSave();
            
            // The order of Walls here sets the index that LoadWallsNew pairs with positions.
            foreach (GameObject wallObj in RoomCreationManager.instance.Walls)
            {
                BaseWall wall = wallObj.GetComponent<BaseWall>();
                List<ColorSavable> colors = new();

                foreach (Color color in wall.GetWallMaterialColors())
                {
                    ColorSavable colorSavable = new(color.r, color.g, color.b, color.a);
                    colors.Add(colorSavable);
                }
                
                save.colorsNew.Add(colors);

                List<string> materialsIDs = new();
                materialsIDs.AddRange(wall.GetWallMaterialIds());
                save.materialIDsNew.Add(materialsIDs);
            }

            // WallsPos must match Walls in order and count, because positions are collected
            // separately from the wall objects.
            foreach (Vector3 wallPos in RoomCreationManager.instance.WallsPos)
            {
                save.wallPositions.Add(wallPos);
            }
            
            // Columns repeat the pattern into their own lists and are paired with ColumnPos by
            // index.
            foreach (GameObject wallObj in RoomCreationManager.instance.Columns)
            {
                BaseWall wall = wallObj.GetComponent<BaseWall>();
                List<ColorSavable> colors = new();

                foreach (Color color in wall.GetWallMaterialColors())
                {
                    ColorSavable colorSavable = new(color.r, color.g, color.b, color.a);
                    colors.Add(colorSavable);
                }
                
                save.columnColorsNew.Add(colors);
                save.columnMaterialIDsNew.Add(wall.GetWallMaterialIds());
            }

            foreach (Vector3 wallPos in RoomCreationManager.instance.ColumnPos)
            {
                save.columnPositions.Add(wallPos);
            }
            
            return save;
        }
    }
}
