/*
 * Builds a room from blueprint lines. It destroys the previous room's objects, computes the XZ
 * bounds of the wall positions, spawns one wall per line and groups the outer walls. It then fills
 * floor and ceiling tiles inside the outer walls, places columns, and passes the collections to
 * the hiding, window view, collider and shadow helpers. Spawned objects are kept in dictionaries
 * keyed by world position, so position lookups need exactly matching coordinates. CreateRoom's
 * steps must run in the order shown, since later steps read the bounds and collections that
 * earlier ones fill.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RoomCreation.Floor;
using RoomCreation.Walls;
using UnityEngine;

namespace RoomCreation
{
    public class RoomCreationManager : MonoBehaviour
    {
        /// <summary>
        /// Bounds from the latest CreateRoom; the Vector2 y component holds world Z.
        /// </summary>
        [HideInInspector] public Vector2 roomMinPoint = Vector2.zero;
        [HideInInspector] public Vector2 roomMaxPoint = Vector2.zero;
        
        /// <summary>
        /// Set in Awake, so it refers to whichever instance woke last.
        /// </summary>
        public static RoomCreationManager instance;
        /// <summary>
        /// Arguments are the new min point, the new max point, and whether both equal the bounds
        /// from the previous CreateRoom call.
        /// </summary>
        public static event Action<Vector2, Vector2, bool> OnRoomGenerated;
        
        [SerializeField] private GameObject quadFloor;
        [SerializeField] private GameObject ceilingTilePrefab;
        [SerializeField] private WallHider wallHider;
        [SerializeField] private ColumnsPlacing columnsPlacing;
        [SerializeField] private RoomEdgesCalculation roomEdgesCalculation;
        [SerializeField] private WindowViewCreation windowViewCreation;
        [SerializeField] private WallsCollidersCreation wallsCollidersCreation;
        [SerializeField] private FurnitureHider furnitureHider;
        [SerializeField] private WallsShadowCreation wallsShadowCreation;
        
        /// <summary>
        /// Every spawned wall keyed by its line's world position; _outerWalls and _innerWalls split
        /// the same objects by wall type.
        /// </summary>
        private readonly Dictionary<Vector3, GameObject> _spawnedWalls = new ();
        private readonly Dictionary<Vector3, GameObject> _outerWalls = new ();
        private readonly Dictionary<Vector3, GameObject> _innerWalls = new ();
        private readonly Dictionary<Vector3, GameObject> _spawnedColumns = new ();
        private readonly Dictionary<Vector3, GameObject> _outerColumns = new ();
        private readonly Dictionary<Vector3, GameObject> _innerColumns = new ();
        private readonly Dictionary<Vector3, GameObject> _spawnedFloorTiles = new ();
        
        public List<GameObject> FloorTiles { get; } = new ();
        public List<GameObject> CeilingTiles { get; } = new ();
        
        /// <summary>
        /// Keyed by the outer line group keys passed to CreateRoom; each list holds that group's
        /// walls in line order.
        /// </summary>
        private readonly Dictionary<Vector2, List<GameObject>> _wallGroups = new ();
        private readonly Dictionary<Vector2, List<GameObject>> _columnsGroups = new ();
        
        /// <summary>
        /// Places tile centers half a unit inside the bounds; the floor loop also subtracts it to
        /// get a cell's lower Z edge.
        /// </summary>
        private const float FLOOR_ITERATION_START_STEP = 0.5f;
        private const float CEILING_HEIGHT = 2.017f;
        private const float WALLS_OFFSET_ANGLE = -90f;
        
        private Vector2 _previousMinPoint;
        private Vector2 _previousMaxPoint;
        
        /// <summary>
        /// Maximum distance for matching a wall's X to a floor column, or its Z to a cell edge, in
        /// the floor fill.
        /// </summary>
        private const float TOLERANCE = 0.1f;
     
        /// <summary>
        /// Buffers reused across calls; each method clears its buffer before filling it.
        /// </summary>
        private readonly List<Vector3> _newRoomBuffer = new ();
        private readonly List<Vector3> _removeBuffer = new ();
        private readonly List<Vector3> _rowBuffer = new ();
        
        /// <summary>
        /// Each access copies the dictionary values or keys into a new list, so changing the result
        /// does not touch the tracked objects, but every call allocates.
        /// </summary>
        public List<GameObject> Walls => _spawnedWalls.Values.ToList();
        public List<GameObject> OuterWalls => _outerWalls.Values.ToList();
        public List<GameObject> InnerWalls => _innerWalls.Values.ToList();
        public List<Vector3> WallsPos => _spawnedWalls.Keys.ToList();
        public List<Vector3> FloorPos => _spawnedFloorTiles.Keys.ToList();
        
        public List<GameObject> Columns => _spawnedColumns.Values.ToList();
        public List<GameObject> OuterColumns => _outerColumns.Values.ToList();
        public List<GameObject> InnerColumns => _innerColumns.Values.ToList();
        public List<Vector3> ColumnPos => _spawnedColumns.Keys.ToList();
        
        public void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Destroys every tracked floor, wall, ceiling and column object and empties all
        /// collections, groups included. Walls and Columns are copied lists, so destroying while
        /// iterating does not touch the dictionaries.
        /// </summary>
        private void ClearObjects()
        {
            foreach (GameObject floorTile in FloorTiles)
            {
                Destroy(floorTile);
            }

            foreach (GameObject wall in Walls)
            {
                Destroy(wall);
            }
            
            foreach (GameObject ceilingTile in CeilingTiles)
            {
                Destroy(ceilingTile);
            }
            
            foreach (GameObject column in Columns)
            {
                Destroy(column);
            }
            
            CeilingTiles.Clear();
            FloorTiles.Clear();
            _spawnedFloorTiles.Clear();
            _spawnedWalls.Clear();
            _outerWalls.Clear();
            _innerWalls.Clear();
            _spawnedColumns.Clear();
            _outerColumns.Clear();
            _innerColumns.Clear();
            _wallGroups.Clear();
            _columnsGroups.Clear();
        }

        public void CreateRoom(List<BluePrint.Line> allLines, 
            Dictionary<Vector2, List<BluePrint.Line>> outerLineGroups, 
            Dictionary<Vector2, List<Vector2>> outerCornerGroups,
            List<Vector2> innerColumns)
        {
            // RemoveWalls destroys walls whose positions are absent from the new lines;
            // ClearObjects then destroys whatever remains.
            RemoveWalls(allLines);
            ClearObjects();
            (roomMinPoint, roomMaxPoint) = roomEdgesCalculation.FindEdges(allLines);
            roomEdgesCalculation.SetDefaultPivot(roomMinPoint, roomMaxPoint);
            // Walls must exist before GroupWalls, which finds them by position, and before the
            // floor fill, which reads _outerWalls.
            PlaceWalls(allLines);
            GroupWalls(outerLineGroups);
            PlaceFloorAndCeiling();
            // The column collections are passed to columnsPlacing before the hiding and shadow
            // helpers below read them.
            columnsPlacing.PlaceOuterColumns(outerCornerGroups, _columnsGroups, _spawnedColumns, _outerColumns);
            columnsPlacing.PlaceInnerColumns(innerColumns, _spawnedColumns, _innerColumns);
            wallHider.SetWallGroups(_wallGroups, _columnsGroups, _innerWalls.Values.ToList());
            windowViewCreation.InitWindowViews(_wallGroups);
            wallsCollidersCreation.CreateWallsColliders(OuterWalls, OuterColumns, InnerWalls, InnerColumns);
            furnitureHider.SetWallGroups(_wallGroups);
            wallsShadowCreation.SetWallGroups(_wallGroups, _columnsGroups);
            wallsShadowCreation.CreateShadows();
            
            // On the first call both previous bounds are Vector2.zero.
            bool eqMin = _previousMinPoint == roomMinPoint, eqMax = _previousMaxPoint == roomMaxPoint;
            OnRoomGenerated?.Invoke(roomMinPoint, roomMaxPoint, eqMin && eqMax);
            
            _previousMinPoint = roomMinPoint;
            _previousMaxPoint = roomMaxPoint;
        }

        /// <summary>
        /// Each wall is turned about Y by the line's Z rotation plus WALLS_OFFSET_ANGLE, so a Z
        /// rotation of 90 gives a Y rotation of 0. Dictionary.Add throws if two lines share a world
        /// position.
        /// </summary>
        private void PlaceWalls(List<BluePrint.Line> lines)
        {
            foreach (BluePrint.Line line in lines)
            {
                Vector3 wallPos = line.GetWorldPosition;
                Vector3 wallRot = new Vector3(0, line.worldRotation.z + WALLS_OFFSET_ANGLE,0);
                
                GameObject wallObj = GeneralSystems.Storage.GetWallPrefab(line.wallType);
                GameObject wall = GeneralSystems.ObjectPlacer.Instance.GetObject(wallObj, wallPos, wallRot);
                
                _spawnedWalls.Add(wallPos, wall);

                // Any wall type other than Outer counts as inner.
                if (line.wallType == WallType.Outer)
                {
                    _outerWalls.Add(wallPos, wall);
                }
                else
                {
                    _innerWalls.Add(wallPos, wall);
                }
            }
        }

        /// <summary>
        /// Every line in a group needs a spawned wall at exactly its position; otherwise GetWall
        /// returns null and reading gameObject throws.
        /// </summary>
        private void GroupWalls(Dictionary<Vector2, List<BluePrint.Line>> lineGroups)
        {
            _wallGroups.Clear();
            
            foreach (KeyValuePair<Vector2, List<BluePrint.Line>> group in lineGroups)
            {
                _wallGroups.Add(group.Key, new List<GameObject>());

                foreach (GameObject wall in group.Value.Select(line => GetWall(line.GetWorldPosition).gameObject))
                {
                    _wallGroups[group.Key].Add(wall);
                }
            }
        }

        public BaseWall GetWall(Vector3 pos)
        {
            // Requires exact Vector3 equality with a key; GetClosestWall allows near matches.
            return _spawnedWalls.TryGetValue(pos, out GameObject wallObj) ? wallObj.GetComponent<BaseWall>() : null;
        }

        /// <summary>
        /// Linear scan that returns the first wall whose key matches pos on every axis under
        /// Mathf.Approximately, not the nearest one; null when none matches.
        /// </summary>
        public BaseWall GetClosestWall(Vector3 pos)
        {
            foreach (KeyValuePair<Vector3, GameObject> wallEntry in _spawnedWalls)
            {
                Vector3 wallPosition = wallEntry.Key;
                if (Mathf.Approximately(wallPosition.x, pos.x) &&
                    Mathf.Approximately(wallPosition.y, pos.y) &&
                    Mathf.Approximately(wallPosition.z, pos.z))
                {
                    return wallEntry.Value.GetComponent<BaseWall>();
                }
            }

            return null;
        }
        
        public BaseWall GetColumn(Vector3 pos)
        {
            return !_spawnedColumns.ContainsKey(pos) ? null : _spawnedColumns[pos].GetComponent<BaseWall>();
        }
        
        public BaseFloor GetFloor(Vector3 pos)
        {
            return !_spawnedFloorTiles.ContainsKey(pos) ? null : _spawnedFloorTiles[pos].GetComponent<BaseFloor>();
        }

        /// <summary>
        /// Stale keys go into _removeBuffer first, because removing from _spawnedWalls while
        /// enumerating its Keys would throw.
        /// </summary>
        private void RemoveWalls(List<BluePrint.Line> lines)
        {
            _newRoomBuffer.Clear();
            _removeBuffer.Clear();

            foreach (BluePrint.Line line in lines)
            {
                _newRoomBuffer.Add(line.GetWorldPosition);
            }

            foreach (Vector3 containedPos in _spawnedWalls.Keys.Where(pos => !_newRoomBuffer.Contains(pos)))
            {
                _removeBuffer.Add(containedPos);
            }

            foreach (Vector3 pos in _removeBuffer)
            {
                RemoveWall(pos);
            }
        }

        /// <summary>
        /// Drops the wall from _spawnedWalls only.
        /// </summary>
        private void RemoveWall(Vector3 pos)
        {
            Destroy(_spawnedWalls[pos]);
            _spawnedWalls.Remove(pos);
        }

        /// <summary>
        /// Scanline fill of unit cells: for each X center it gathers the outer walls at that X,
        /// walks Z centers, and flips an inside flag whenever a wall sits on a cell's lower edge,
        /// spawning tiles while inside. Example: bounds (0,0)-(3,2) give X centers 0.5, 1.5 and 2.5
        /// and Z centers 0.5 and 1.5. With walls at x 0.5, z 0 and z 2, cell 0.5 (edge 0) turns
        /// inside, cell 1.5 stays inside, and the loop ends before edge 2.
        /// </summary>
        private void PlaceFloorAndCeiling()
        {
            for (float i = roomMinPoint.x + FLOOR_ITERATION_START_STEP; i < roomMaxPoint.x; i++)
            {
                FillRowBuffer(i);
                bool shouldSpawn = false;

                for (float j = roomMinPoint.y + FLOOR_ITERATION_START_STEP; j < roomMaxPoint.y; j++)
                {
                    if (_rowBuffer.Any(x => Math.Abs(x.z - (j - FLOOR_ITERATION_START_STEP)) < TOLERANCE))
                    {
                        shouldSpawn = !shouldSpawn;
                    }
                    if (shouldSpawn)
                    {
                        GameObject floor = GeneralSystems.ObjectPlacer.Instance.GetObject(quadFloor, new Vector3(i, 0, j), Vector3.zero);
                        // Keyed by the placed object's position; Add throws if two tiles land on
                        // the same position.
                        _spawnedFloorTiles.Add(floor.transform.position, floor);
                        FloorTiles.Add(floor);
                        // Same X and Z as the floor tile, raised to CEILING_HEIGHT and turned 90
                        // degrees about X.
                        GameObject ceiling = GeneralSystems.ObjectPlacer.Instance.GetObject(ceilingTilePrefab, new Vector3(i, CEILING_HEIGHT, j), new Vector3(90, 0, 0));
                        CeilingTiles.Add(ceiling);
                    }
                }
            }
        }

        /// <summary>
        /// Gathers the outer walls whose X is within TOLERANCE of the column center, for the edge
        /// test in PlaceFloorAndCeiling.
        /// </summary>
        private void FillRowBuffer(float xCoord)
        {
            _rowBuffer.Clear();
            
            
            foreach (KeyValuePair<Vector3, GameObject> wall in _outerWalls.Where(el => Math.Abs(el.Key.x - xCoord) < TOLERANCE))
            {
                _rowBuffer.Add(wall.Key);
            }
        }
    }
}
