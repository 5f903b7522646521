/*
 * Undoable floor painting: the constructor records, for each tile position, the material IDs and
 * colors before and after replacing the first surface with the chosen material, and Execute and
 * Undo replay one record or the other. Replay looks each floor up again by its stored position, so
 * it paints whatever floor currently sits there.
 */
using System.Collections.Generic;
using System.Linq;
using RoomCreation;
using RoomCreation.Floor;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class FloorPaintingCommand : ICommand
    {
        /// <summary>
        /// Keyed by tile position, so two affected tiles at exactly the same position would make
        /// Add throw.
        /// </summary>
        private readonly Dictionary<Vector3, WallMaterial> _oldFloorMaterials = new();
        private readonly Dictionary<Vector3, WallMaterial> _newFloorMaterials = new();

        public FloorPaintingCommand(List<GameObject> affectedFloorTiles, string currentMaterialID)
        {
            // Every old state is captured before any new list is built, and WallMaterial copies
            // the lists it is given.
            for (int i = 0; i < affectedFloorTiles.Count; i++)
            {
                GameObject tile = affectedFloorTiles[i];
                BaseFloor floor = tile.GetComponent<BaseFloor>();
                _oldFloorMaterials.Add(tile.transform.position,
                    new WallMaterial(floor.GetFloorMaterialIds(), floor.GetFloorMaterialColors()));
            }

            for (int i = 0; i < affectedFloorTiles.Count; i++)
            {
                GameObject tile = affectedFloorTiles[i];
                BaseFloor floor = tile.GetComponent<BaseFloor>();
                // Fresh lists are built so the recorded old state is not edited; only entry 0
                // takes the new material ID and the color stored for that material.
                List<string> materialIDs = new List<string>();
                materialIDs.AddRange(floor.GetFloorMaterialIds());
                List<Color> materialColors = new List<Color>();
                materialColors.AddRange(floor.GetFloorMaterialColors());
                Color color = Storage.GetFloorMaterial(currentMaterialID).color;
                materialIDs[0] = currentMaterialID;
                materialColors[0] = color;
                _newFloorMaterials.Add(tile.transform.position, new WallMaterial(materialIDs, materialColors));
            }
        }

        public void Execute()
        {
            ChangeFloorMaterials(_newFloorMaterials);
        }

        public void Undo()
        {
            ChangeFloorMaterials(_oldFloorMaterials);
        }

        private void ChangeFloorMaterials(Dictionary<Vector3, WallMaterial> collection)
        {
            foreach (KeyValuePair<Vector3, WallMaterial> element in collection)
            {
                // If the exact lookup fails, the first tile within 0.25 units of the stored
                // position is used; positions with no match are skipped.
                BaseFloor floor = RoomCreationManager.instance.GetFloor(element.Key);
                if (floor == null)
                {
                    GameObject res = RoomCreationManager.instance.FloorTiles.FirstOrDefault(x
                        => Vector3.Distance(element.Key, x.transform.position) < 0.25f);
                    if (res != null)
                    {
                        floor = res.GetComponent<BaseFloor>();
                    }

                    if (floor == null) continue;
                }

                floor.PaintFloor(element.Value.MaterialIDs, element.Value.MaterialColors);
            }
        }

        public void DestroyCommand()
        {
        }
    }
}
