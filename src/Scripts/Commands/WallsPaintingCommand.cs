/*
 * Undoable wall painting: the constructor records, per wall position, the material IDs and colors
 * before and after applying the chosen material to one surface or to every surface, and Execute
 * and Undo replay one record or the other. Replay looks each wall up again by position, falling
 * back to the first wall, then the first column, within 0.25 units, and skips positions that match
 * nothing.
 */
using System.Collections.Generic;
using System.Linq;
using RoomCreation.Walls;
using RoomCreation;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public class WallsPaintingCommand : ICommand
    {
        /// <summary>
        /// Keyed by position, so two affected walls at exactly the same position would make Add
        /// throw.
        /// </summary>
        private readonly Dictionary<Vector3, WallMaterial> _oldWallsMaterials = new();
        private readonly Dictionary<Vector3, WallMaterial> _newWallsMaterials = new();

        public WallsPaintingCommand(List<GameObject> affectedWalls, string currentMaterialID, int surfaceIndex,
            bool paintAllSides)
        {
            // All old states are captured before any new list is built; WallMaterial copies the
            // lists.
            for (int i = 0; i < affectedWalls.Count; i++)
            {
                GameObject wall = affectedWalls[i];
                BaseWall baseWall = wall.GetComponent<BaseWall>();
                _oldWallsMaterials.Add(wall.transform.position,
                    new WallMaterial(baseWall.GetWallMaterialIds(), baseWall.GetWallMaterialColors()));
            }

            for (int i = 0; i < affectedWalls.Count; i++)
            {
                GameObject wall = affectedWalls[i];
                BaseWall baseWall = wall.GetComponent<BaseWall>();
                List<string> materialIDs = new List<string>();
                materialIDs.AddRange(baseWall.GetWallMaterialIds());
                List<Color> materialColors = new List<Color>();
                materialColors.AddRange(baseWall.GetWallMaterialColors());
                Color color = Storage.GetWallMaterial(currentMaterialID).color;
                // With paintAllSides every entry is replaced, so IDs [a, b, c] become [m, m, m];
                // otherwise only surfaceIndex changes, index 1 giving [a, m, c], and surfaceIndex
                // must lie within the wall's list.
                if (paintAllSides)
                {
                    int elementsCount = materialIDs.Count;
                    for (int j = 0; j < elementsCount; j++)
                    {
                        materialIDs[j] = currentMaterialID;
                        materialColors[j] = color;
                    }
                }
                else
                {
                    materialIDs[surfaceIndex] = currentMaterialID;
                    materialColors[surfaceIndex] = color;
                }

                _newWallsMaterials.Add(wall.transform.position, new WallMaterial(materialIDs, materialColors));
            }
        }

        public void Execute()
        {
            ChangeWallMaterials(_newWallsMaterials);
        }

        public void Undo()
        {
            ChangeWallMaterials(_oldWallsMaterials);
        }

        private void ChangeWallMaterials(Dictionary<Vector3, WallMaterial> collection)
        {
            foreach (KeyValuePair<Vector3, WallMaterial> element in collection)
            {
                BaseWall wall = RoomCreationManager.instance.GetWall(element.Key);
                if (wall == null)
                {
                    GameObject res = RoomCreationManager.instance.Walls.FirstOrDefault(x
                        => Vector3.Distance(element.Key, x.transform.position) < 0.25f);
                    // Columns are searched only when no wall lies within 0.25 units.
                    if (res == null)
                    {
                        res = RoomCreationManager.instance.Columns.FirstOrDefault(x
                            => Vector3.Distance(element.Key, x.transform.position) < 0.25f);
                    }

                    if (res != null)
                    {
                        wall = res.GetComponent<BaseWall>();
                    }

                    if (wall == null) continue;
                }

                wall.PaintWall(element.Value.MaterialIDs, element.Value.MaterialColors, true);
            }
        }

        public void DestroyCommand()
        {
        }
    }
}
