/*
 * Captures and restores how each floor tile is painted. Save walks the manager's floor tiles to
 * record per-tile material ID and color lists, then appends the floor positions in a separate
 * pass, so entry i of every list must describe the same tile. Load chooses a path by format: a
 * non-empty floorMaterialID paints every tile with that one material and color; otherwise each
 * saved position is looked up and repainted from its own lists.
 */
using System.Collections.Generic;
using RoomCreation;
using RoomCreation.Floor;
using Saving.SaveFiles;
using Unity.VisualScripting;
using UnityEngine;

namespace Saving.SaveLoadSystems
{
    public class FloorSaveLoad : MonoBehaviour, ISavable
    {
        public System.Type SaveDataType => typeof(FloorSave);

        public void Load(object data)
        {
            if (data == null)
                return;
            
            FloorSave save = (FloorSave)data;
            
            if (!string.IsNullOrEmpty(save.floorMaterialID))
            {
                LoadFloorOld(save);
                return;
            }
            
            LoadFloorNew(save);
        }
        
        private void LoadFloorNew(FloorSave save)
        {
            for (int i = 0; i < save.floorTilesPositions.Count; i++)
            {
                // A saved position that no longer maps to a floor is skipped, and that tile keeps
                // its current paint.
                BaseFloor floor = RoomCreationManager.instance.GetFloor(save.floorTilesPositions[i]);
                
                if (floor == null)
                    continue;

                // All-or-nothing check: one material ID missing from storage leaves the whole tile
                // unchanged instead of painting a partial set.
                bool hasMissingMaterial = false;
                
                foreach (string floorMaterialID in save.materialIDsNew[i])
                {
                    if (GeneralSystems.Storage.IsFloorInStorage(floorMaterialID))
                        continue;

                    hasMissingMaterial = true;
                    break;
                }

                if (hasMissingMaterial)
                    continue;

                List<Color> colors = new();

                // Only RGB is read back, and the three-component Color sets alpha to 1.
                foreach (ColorSavable color in save.colorsNew[i])
                    colors.Add(new Color(color.r, color.g, color.b));

                floor.PaintFloor(save.materialIDsNew[i], colors);
            }
        }
        
        private void LoadFloorOld(FloorSave save)
        {
            foreach (GameObject floorTile in RoomCreationManager.instance.FloorTiles)
            {
                BaseFloor floor = floorTile.GetComponent<BaseFloor>();
                
                if (floor == null)
                    continue;

                // The same ID is checked for every tile, so if it's missing the method returns at
                // the first tile with a BaseFloor and no tile gets painted.
                if (!GeneralSystems.Storage.IsFloorInStorage(save.floorMaterialID))
                    return;

                List<string> ids = new();
                ids.AddRange(floor.GetFloorMaterialIds());

                List<Color> colors = new();
                colors.AddRange(floor.GetFloorMaterialColors());

                ColorSavable color = save.color;
                Color newColor = new Color(color.r, color.g, color.b);

                // The tile keeps its own slot count but every slot gets the one saved ID and
                // color; a tile with 3 slots receives 3 copies.
                for (int i = 0; i < ids.Count; i++)
                {
                    ids[i] = save.floorMaterialID;
                    colors[i] = newColor;
                }
                
                floor.PaintFloor(ids, colors);
            }
        }

        public object Save()
        {
            FloorSave floorSave = new();

            foreach (GameObject floorTile in RoomCreationManager.instance.FloorTiles)
            {
                BaseFloor floor = floorTile.GetComponent<BaseFloor>();
                List<ColorSavable> colors = new();

                foreach (Color color in floor.GetFloorMaterialColors())
                {
                    ColorSavable colorSavable = new(color.r, color.g, color.b, color.a);
                    colors.Add(colorSavable);
                }

                floorSave.colorsNew.Add(colors);

                List<string> materialsIDs = new();
                materialsIDs.AddRange(floor.GetFloorMaterialIds());
                floorSave.materialIDsNew.Add(materialsIDs);
            }

            // FloorPos must list tiles in the same order and count as FloorTiles, because
            // LoadFloorNew pairs position i with the material and color lists at index i.
            foreach (Vector3 floorPos in RoomCreationManager.instance.FloorPos)
            {
                floorSave.floorTilesPositions.Add(floorPos);
            }
            
            return floorSave;
        }
    }
}
