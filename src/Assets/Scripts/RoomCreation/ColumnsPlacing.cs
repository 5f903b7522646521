/*
 * Spawns column objects at room corners and turns each one to run along the two walls it meets.
 * PlaceOuterColumns walks the corner groups and spawns the outer prefab at each corner not yet in
 * spawnedColumns. It records that column in the shared lookups and the manager's column list, and
 * fills columnsBuffer with each group's columns. PlaceInnerColumns does the same with the inner
 * prefab for a flat corner list. Both then pass their tracking dictionary to RotateColumns, which
 * finds walls about half a unit away and lets ChooseRotation pick a Y angle from those walls'
 * angles and positions.
 */
using System.Collections.Generic;
using System.Linq;
using GeneralSystems;
using Unity.VisualScripting;
using UnityEngine;

namespace RoomCreation
{
    public class ColumnsPlacing : MonoBehaviour
    {
        #region Variables

        [SerializeField]
        private GameObject column;

        [SerializeField]
        private GameObject innerColumn;

        /// <summary>
        /// Allowed deviation from CLOSEST_WALL_THRESHOLD, so a wall counts as adjacent only when
        /// its distance from a column lies strictly between 0.4 and 0.6.
        /// </summary>
        private const float COLUMN_DISTANCE_TOLERANCE = 0.1f;
        private const float CLOSEST_WALL_THRESHOLD = 0.5f;

        #endregion

        #region ColumnPlacing

        /// <summary>
        /// Place outer columns and rotate them along the outer walls
        /// </summary>
        public void PlaceOuterColumns(Dictionary<Vector2, List<Vector2>> cornerGroups, Dictionary<Vector2, List<GameObject>> columnsBuffer,
            Dictionary<Vector3, GameObject> spawnedColumns, Dictionary<Vector3, GameObject> outerSpawnedColumns)
        {
            foreach (KeyValuePair<Vector2,List<Vector2>> cornerPoints in cornerGroups)
            {
                // Dictionary.Add throws on a key already present, so every group key must be new
                // to columnsBuffer.
                columnsBuffer.Add(cornerPoints.Key, new List<GameObject>());
                
                foreach (Vector2 corner in cornerPoints.Value)
                {
                    // Vector2 corners convert implicitly to Vector3 keys with z = 0. A corner
                    // shared by several groups is spawned on its first visit only, and later
                    // groups reuse the same object through the lookup below.
                    if (!spawnedColumns.ContainsKey(corner))
                    {
                        // Blueprint coordinates are divided by LINE_LENGTH to get world units, so
                        // a corner at (2·LINE_LENGTH, 3·LINE_LENGTH) becomes a column at (2, 0,
                        // 3); blueprint y maps to world z.
                        GameObject spawnedColumn = ObjectPlacer.Instance.GetObject(column, new Vector3(corner.x / BluePrint.Line.LINE_LENGTH, 0, corner.y / BluePrint.Line.LINE_LENGTH), Vector3.zero);
                        
                        spawnedColumns.Add(corner, spawnedColumn);
                        outerSpawnedColumns.Add(corner, spawnedColumn);
                        RoomCreationManager.instance.Columns.Add(spawnedColumn);
                        
                    }
                    columnsBuffer[cornerPoints.Key].Add(spawnedColumns[corner]);
                }
            }
            
            RotateColumns(outerSpawnedColumns, RoomCreationManager.instance.OuterWalls, false);
        }

        public void PlaceInnerColumns(List<Vector2> cornerPoints, Dictionary<Vector3, GameObject> spawnedColumns,
            Dictionary<Vector3, GameObject> innerSpawnedColumns)
        {
            foreach (Vector2 corner in cornerPoints)
            {
                // Corners already holding a column are skipped. If outer placement ran first with
                // the same spawnedColumns, shared corners keep their outer column and only new
                // corners get the inner prefab.
                if (!spawnedColumns.ContainsKey(corner))
                {
                    GameObject spawnedColumn = ObjectPlacer.Instance.GetObject(innerColumn, new Vector3(corner.x / BluePrint.Line.LINE_LENGTH, 0, corner.y / BluePrint.Line.LINE_LENGTH), Vector3.zero);
                        
                    spawnedColumns.Add(corner, spawnedColumn);
                    innerSpawnedColumns.Add(corner, spawnedColumn);
                    RoomCreationManager.instance.Columns.Add(spawnedColumn);
                    
                }
            }
            
            // Every column in innerSpawnedColumns, including any the caller put there earlier, is
            // rotated against the inner walls.
            RotateColumns(innerSpawnedColumns, RoomCreationManager.instance.InnerWalls, true);
        }
    
        /// <summary>
        /// Rotate columns according to their position in the room
        /// </summary>
        /// <param name="spawnedColumns">Dictionary of columns and their positions</param>
        private void RotateColumns(Dictionary<Vector3, GameObject> spawnedColumns, List<GameObject> walls, bool isInner)
        {
            List<GameObject> closestWalls = new List<GameObject>();
            
            // ToList copies the values before iterating, and the single closestWalls list is
            // cleared and refilled for each column.
            foreach (GameObject col in spawnedColumns.Values.ToList())
            {
                closestWalls.Clear();
                // Example: a wall 0.55 away gives |0.55 − 0.5| = 0.05 < 0.1 and is kept; one 0.65
                // away gives 0.15 and is dropped.
                closestWalls.AddRange(walls.Where(wall => Mathf.Abs(Vector3.Distance(col.transform.position, wall.transform.position) - CLOSEST_WALL_THRESHOLD) < COLUMN_DISTANCE_TOLERANCE));
                ChooseRotation(col, closestWalls, isInner);
            }
        }

        private void ChooseRotation(GameObject col, List<GameObject> closestWalls, bool isInner)
        {
            // Columns with zero, one or more than two nearby walls keep their current rotation.
            if (closestWalls.Count != 2)
                return;
            
            // Sorting by x fixes the order of the pair. Each outer case also accepts the swapped
            // pair, so there the order only decides which angle lands in firstWallRotation.
            closestWalls = closestWalls.OrderBy(x => x.transform.position.x).ToList();

            float firstWallRotation = closestWalls[0].transform.eulerAngles.y;
            float secondWallRotation = closestWalls[1].transform.eulerAngles.y;
            
            if (isInner)
            {
                // The inner rotation comes from where the 270° wall sits relative to the 0° wall
                // in x and z: greater x and z gives −90, smaller x with greater z gives 0, greater
                // x with smaller z gives 180, and smaller x and z gives 90. If either coordinate
                // is equal, no case matches and the rotation is unchanged.
                var lowestPoint = closestWalls.FirstOrDefault(w => w.transform.eulerAngles.y == 0f)?.transform;
                var highestPoint = closestWalls.FirstOrDefault(w => Mathf.Approximately(w.transform.eulerAngles.y, 270f))?.transform;

                if (highestPoint!.position.x > lowestPoint!.position.x && highestPoint.position.z > lowestPoint.position.z)
                {
                    col.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
                    return;
                }
                if (highestPoint.position.x < lowestPoint.position.x && highestPoint.position.z > lowestPoint.position.z)
                {
                    col.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
                    return;
                }
                if (highestPoint.position.x > lowestPoint.position.x && highestPoint.position.z < lowestPoint.position.z)
                {
                    col.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                    return;
                }
                if (highestPoint.position.x < lowestPoint.position.x && highestPoint.position.z < lowestPoint.position.z)
                {
                    col.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                    return;
                }
            }
            else
            {
                // Outer walls are matched by exact Euler Y values. 180 with 270 gives 90, 270 with
                // 0 gives 180, and 90 with 0 gives −90. Any other pair, such as 90 with 180,
                // leaves the rotation unchanged.
                if ((firstWallRotation == 180f && secondWallRotation == 270f) ||
                    (firstWallRotation == 270f && secondWallRotation == 180f))
                {
                    col.transform.localRotation = Quaternion.Euler(0f, 90f, 0f);
                    return;
                }

                if ((firstWallRotation == 270f && secondWallRotation == 0f) ||
                    (firstWallRotation == 0f && secondWallRotation == 270f))
                {
                    col.transform.localRotation = Quaternion.Euler(0f, 180f, 0f);
                    return;
                }
                
                if ((firstWallRotation == 90f && secondWallRotation == 0f) ||
                    (firstWallRotation == 0f && secondWallRotation == 90f))
                {
                    col.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
                }
            }
        }

        #endregion
    }
}
