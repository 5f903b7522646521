/*
 * Lets the player draw wall segments between neighbouring blueprint grid points and turns the
 * drawing into a room on request. AddPoint chains clicked points into Line objects stored by the
 * midpoint of each segment, and every later step finds lines by that midpoint key. TryCreateRoom
 * runs a fixed pipeline: a size check that also records the extents, a flood fill that splits
 * lines into outer and inner, a check that the outer lines form one closed loop, a walk of the
 * outline into four side groups, corner detection and rotation assignment. It then passes the
 * results to RoomCreationManager. The steps share their results through fields, so they rely on
 * running in that order, while load, slot-change and delete-all events rebuild or clear the lines.
 */
using Saving.SaveLoadSystems;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using RoomCreation;

namespace BluePrint
{
    public class LineDrawer : MonoBehaviour
    {
        #region fields
        /// <summary>
        /// Set in Awake to the instance that woke last.
        /// </summary>
        public static LineDrawer instance;
        /// <summary>
        /// Every drawn line keyed by the midpoint of its two end points; AddPoint, LineExists and
        /// the flood fill all look lines up by this key, and linesSaveLoad receives this same
        /// dictionary instance in Awake.
        /// </summary>
        private readonly Dictionary<Vector2, Line> _allSpawnedLines = new();
        /// <summary>
        /// Subsets of _allSpawnedLines rebuilt by GroupInnerAndOuterLines: lines met by the flood
        /// fill from outside the shape, and all the others.
        /// </summary>
        private readonly Dictionary<Vector2, Line> _outerLines = new();
        private readonly Dictionary<Vector2, Line> _innerLines = new();
        /// <summary>
        /// Endpoint use counts for the outer and inner lines; afterwards only their keys are read,
        /// as the point lists for GetCornerPoints.
        /// </summary>
        private Dictionary<Vector2, int> _outerUsedPoints = new();
        private Dictionary<Vector2, int> _innerUsedPoints = new();
        /// <summary>
        /// Limit on the distance between two chained points: it admits neighbours 168 apart but
        /// rejects diagonals, which are about 237.6 apart.
        /// </summary>
        private const float MAX_ADDING_DISTANCE = 200;
        private List<Vector2> _outerCornerPoints = new();
        private List<Vector2> _innerCornerPoints = new();
        /// <summary>
        /// Outer lines per side of the shape, keyed by the direction pointing from that side into
        /// the shape (left side under Vector2.right, top under Vector2.down, and so on).
        /// </summary>
        private Dictionary<Vector2, List<Line>> _lineGroups = new();

        [SerializeField] private List<BlueprintPoint> startRoom = new List<BlueprintPoint>();
        /// <summary>
        /// First square of the flood fill, the top-left position inside the bounds that
        /// IsSquareValid allows.
        /// </summary>
        private readonly Vector2 _topStartCoordinates = new(-1180.5f, 672f);
        private List<Vector2> _visitedSquares = new();
        private Queue<Vector2> _queuedSquares = new();
        /// <summary>
        /// Grid spacing between neighbouring points; half of it separates a point from the midpoint
        /// key of a line that starts there.
        /// </summary>
        private const float DISTANCE_BETWEEN_POINTS = 168f;
        private const float HALF_POINTS_DISTANCE = 84f;
        private List<Line> _groupBuffer = new();
        private List<Line> _connectedLinesBuffer = new();
        private readonly List<Vector2> _neighboursBuffer = new();
        /// <summary>
        /// Start of the rotation scan, one grid step below _topStartCoordinates.
        /// </summary>
        private readonly Vector2 _startSquareCoordinates = new Vector2(-1180.5f, 504f);
        /// <summary>
        /// Number of columns and rows that RotateLinesInRowOrColumn visits.
        /// </summary>
        private const int COLUMNS_COUNT = 14;
        private const int ROWS_COUNT = 8;
        private readonly List<Vector2> _linesBuffer = new();
        /// <summary>
        /// Outer corner points per side, keyed like _lineGroups.
        /// </summary>
        private readonly Dictionary<Vector2, List<Vector2>> _outerPointsGroups = new();

        [SerializeField] private GameObject linePrefabNormal;
        [SerializeField] private Transform linesParent;
        [SerializeField] private LinesSaveLoad linesSaveLoad;
        [SerializeField] private BlueprintMessageLogger blueprintMessageLogger;

        /// <summary>
        /// Last point of the current drawing chain; null means the next point only starts a chain.
        /// </summary>
        private BlueprintPoint _currentPoint;
        /// <summary>
        /// Extents of the line midpoints, set by IsRoomSizeValid and read by GetShapeCornerPoints.
        /// </summary>
        private float _maxX;
        private float _minX;
        private float _maxY;
        private float _minY;
        /// <summary>
        /// Ends of the outline on its leftmost and rightmost x, used by FillGroups as the start and
        /// end of each side walk.
        /// </summary>
        private Vector2 _shapeTopRightCorner;
        private Vector2 _shapeTopLeftCorner;
        private Vector2 _shapeBotRightCorner;
        private Vector2 _shapeBotLeftCorner;
        [SerializeField] private GameObject testObject;
        #endregion

        /// <summary>
        /// Shares _allSpawnedLines with linesSaveLoad and subscribes to the load, slot-change and
        /// delete-all events; OnDestroy removes the same handlers.
        /// </summary>
        private void Awake()
        {
            instance = this;
            linesSaveLoad.Initialize(_allSpawnedLines, linePrefabNormal, linesParent);
            Saving.SaveManager.OnGameLoaded += CreateDefaultRoom;
            BlueprintUI.OnDeleteAllPressed += RemoveAllPoints;
            Saving.SaveManager.OnSaveSlotChanged += RemoveAllPoints;
        }

        private void Update()
        {
            if (DrawingStateManager.CurrentState != DrawingState.DrawingWall) return;
            // Releasing the left button ends the chain, so the next clicked point starts a new
            // chain instead of joining the last one.
            if (Input.GetMouseButtonUp(0))
            {
                _currentPoint = null;
            }
        }

        /// <summary>
        /// Builds the default room only when no lines exist yet, so lines that came from a load are
        /// kept. autoGen lets AddPoint run outside the drawing state, and each consecutive pair of
        /// startRoom points becomes a line, so the list must trace the outline in order.
        /// </summary>
        private void CreateDefaultRoom()
        {
            if (_allSpawnedLines.Count != 0) return;
            foreach (var p in startRoom)
            {
                AddPoint(p, true);
            }
            // Clears the chain so the player's first click does not connect to the last default
            // point.
            _currentPoint = null;
            TryCreateRoom();
            GeneralSystems.GameManager.UpdateGameState(GeneralSystems.GameState.MainMenu);
        }

        #region Adding If Points are valid
        /// <summary>
        /// The first call only stores the point; each later call links the new point to the stored
        /// one and then stores the new point. A segment already drawn at the same midpoint is not
        /// duplicated, but the chain still moves on. Equal or too distant points are ignored and
        /// the stored point stays. Example: (0,0) then (168,0) spawns a line keyed (84,0); (168,0)
        /// then (168,168) spawns a vertical line keyed (168,84), turned 90 degrees.
        /// </summary>
        public void AddPoint(BlueprintPoint pointToAdd, bool autoGen = false)
        {
            if (DrawingStateManager.CurrentState != DrawingState.DrawingWall && !autoGen) return;
            if (_currentPoint == null)
            {
                _currentPoint = pointToAdd;
                return;
            }
            Vector2 middlePoint = new((_currentPoint.coords.x + pointToAdd.coords.x) / 2, (_currentPoint.coords.y + pointToAdd.coords.y) / 2);
            if (_allSpawnedLines.ContainsKey(middlePoint))
            {
                _currentPoint = pointToAdd;
                return;
            }
            if (pointToAdd.coords == _currentPoint.coords) return;
            if (Vector2.Distance(pointToAdd.coords, _currentPoint.coords) > MAX_ADDING_DISTANCE) return;

            GameObject lineObject = GeneralSystems.ObjectPlacer.Instance.GetObject(linePrefabNormal, Vector3.zero, Vector3.zero, linesParent);
            lineObject.GetComponent<RectTransform>().anchoredPosition = middlePoint;
            if (_currentPoint.coords.x == pointToAdd.coords.x)
            {
                lineObject.transform.rotation = Quaternion.Euler(0, 0, 90);
            }
            Line lineData = lineObject.GetComponent<Line>();
            lineData.startPoint = _currentPoint.coords;
            lineData.endPoint = pointToAdd.coords;
            _currentPoint = pointToAdd;
            _allSpawnedLines.Add(middlePoint, lineData);
            Audio.AudioManager.instance.PlayOneShotSound(Audio.AudioClipType.Placing);
        }

        /// <summary>
        /// Only removes the dictionary entry, which the next TryCreateRoom then no longer sees.
        /// </summary>
        public void RemoveLine(Vector2 lineCoords)
        {
            _allSpawnedLines.Remove(lineCoords);
            Audio.AudioManager.instance.PlayOneShotSound(Audio.AudioClipType.Removing);
        }

        /// <summary>
        /// Destroys every line object and clears the line dictionaries; the corner, group and
        /// used-point collections keep their values until the next TryCreateRoom rebuilds them.
        /// </summary>
        private void RemoveAllPoints()
        {
            foreach (var key in _allSpawnedLines.Keys)
            {
                Destroy(_allSpawnedLines[key].gameObject);
            }
            _allSpawnedLines.Clear();
            _innerLines.Clear();
            _outerLines.Clear();
        }
        #endregion

        #region Room Creation
        /// <summary>
        /// Later steps read fields that earlier ones fill: IsRoomSizeValid sets the extents used by
        /// GetShapeCornerPoints, GroupInnerAndOuterLines fills _outerLines for every later check,
        /// and the corner and group results feed GroupOuterColumns and CreateRoom. Returns false
        /// and creates nothing when there are no lines, the room is too small, no line is reachable
        /// from outside, or the outer lines do not form one closed loop.
        /// </summary>
        public bool TryCreateRoom()
        {
            if (_allSpawnedLines.Count == 0) return false;
            if (!IsRoomSizeValid()) return false;

            ClearWallGroups();
            GroupInnerAndOuterLines();
            // No outer lines means the flood fill met no line, so there is no outline to build
            // from.
            if (_outerLines.Count == 0) return false;
            FillUsedPoints(_outerUsedPoints, _outerLines.Values.ToList());
            FillUsedPoints(_innerUsedPoints, _innerLines.Values.ToList());
            if (!IsContinuousShape())
            {
                blueprintMessageLogger.Show(BlueprintMessage.ShapeIsNotClosed);
                return false;
            }
            GetShapeCornerPoints();
            FillGroups();

            GetCornerPoints(_outerCornerPoints, _outerUsedPoints.Keys.ToList(), _outerLines);
            GetCornerPoints(_innerCornerPoints, _innerUsedPoints.Keys.ToList(), _innerLines);

            RotateWalls();
            GroupOuterColumns();
            CreateRoom();
            return true;
        }
        #endregion

        /// <summary>
        /// Resets the four side groups so FillGroups appends to fresh lists.
        /// </summary>
        private void ClearWallGroups()
        {
            _lineGroups.Clear();
            _lineGroups.Add(Vector2.right, new List<Line>());
            _lineGroups.Add(Vector2.left, new List<Line>());
            _lineGroups.Add(Vector2.up, new List<Line>());
            _lineGroups.Add(Vector2.down, new List<Line>());
        }
        #region Grouping Lines in an area

        /// <summary>
        /// Starting at _topStartCoordinates, the fill spreads across squares 168 apart and stops at
        /// drawn lines. Every line met at the border of the filled area is outer, and any line the
        /// fill never reaches, such as a wall enclosed by the outline, is inner. wallType on each
        /// Line is set to match.
        /// </summary>
        private void GroupInnerAndOuterLines()
        {
            _visitedSquares.Clear();
            _queuedSquares.Clear();
            _innerLines.Clear();
            _outerLines.Clear();

            _queuedSquares.Enqueue(_topStartCoordinates);
            while (_queuedSquares.Count != 0)
            {
                CheckSquare(_queuedSquares.Dequeue());
            }

            foreach (var entry in _allSpawnedLines)
            {
                Line currentLine = entry.Value;
                if (_outerLines.ContainsKey(entry.Key))
                {
                    currentLine.wallType = WallType.Outer;
                    continue;
                }
                _innerLines.Add(entry.Key, currentLine);
                currentLine.wallType = WallType.Inner;
            }
        }

        /// <summary>
        /// Marks the square visited before trying its neighbours, so it is never queued again.
        /// </summary>
        private void CheckSquare(Vector2 squareCoordinates)
        {
            _visitedSquares.Add(squareCoordinates);


            Vector2 squareToRightCoordinates = squareCoordinates + Vector2.right * DISTANCE_BETWEEN_POINTS;
            Vector2 squareToLeftCoordinates = squareCoordinates + Vector2.left * DISTANCE_BETWEEN_POINTS;
            Vector2 squareAboveCoordinates = squareCoordinates + Vector2.up * DISTANCE_BETWEEN_POINTS;
            Vector2 squareUnderCoordinates = squareCoordinates + Vector2.down * DISTANCE_BETWEEN_POINTS;

            TryEnqueueSquare(squareToRightCoordinates, squareCoordinates, Vector2.right);
            TryEnqueueSquare(squareToLeftCoordinates, squareCoordinates, Vector2.left);
            TryEnqueueSquare(squareAboveCoordinates, squareCoordinates, Vector2.up);
            TryEnqueueSquare(squareUnderCoordinates, squareCoordinates, Vector2.down);
        }

        /// <summary>
        /// Rejects squares already visited or queued, and those outside x -1180.5 to 1171.5 or y
        /// -672 to 672.
        /// </summary>
        private bool IsSquareValid(Vector2 newSquareCoordinates)
        {

            if (_visitedSquares.Contains(newSquareCoordinates)) return false;
            if (_queuedSquares.Contains(newSquareCoordinates)) return false;
            if (newSquareCoordinates.x < -1180.5f || newSquareCoordinates.x > 1171.5f) return false;
            if (newSquareCoordinates.y < -672f || newSquareCoordinates.y > 672f) return false;
            return true;
        }

        /// <summary>
        /// Checks the four line positions 84 away from the current square. Each drawn line found
        /// there is added to _outerLines, and the neighbour in direction step is queued only when
        /// the position toward it holds no line. Example: from (-1180.5, 672) stepping right, a
        /// line keyed (-1096.5, 672) blocks the move to (-1012.5, 672) and becomes outer. Nothing
        /// is checked when the neighbour itself is invalid.
        /// </summary>
        private void TryEnqueueSquare(Vector2 newSquareCoords, Vector2 currentSquareCoords, Vector2 step)
        {
            if (!IsSquareValid(newSquareCoords)) return;

            // step, its opposite and both perpendicular directions, so all four sides of the
            // square are inspected.
            Vector2[] steps = new Vector2[] { step, -step, new Vector2(step.y, step.x), -new Vector2(step.y, step.x) };
            foreach (var s in steps)
            {
                Vector2 middlePointCoords = currentSquareCoords + s * HALF_POINTS_DISTANCE;
                // An already-outer line in the step direction also blocks the move, because
                // continue skips the enqueue.
                if (_outerLines.ContainsKey(middlePointCoords)) continue;

                if (_allSpawnedLines.TryGetValue(middlePointCoords, out Line line))
                {
                    _outerLines.Add(middlePointCoords, line);
                    continue;
                }
                if (s != step) continue;
                _queuedSquares.Enqueue(newSquareCoords);
            }
        }

        #endregion

        #region Checking if room can be created

        /// <summary>
        /// Records the midpoint extents and rejects shapes whose midpoints span exactly one grid
        /// step (168) in x or in y. Example: a one-square-wide room has vertical line keys 168
        /// apart in x and is rejected; a 2 by 3 room spans 336 and 504 and passes. Any other span
        /// passes here and is left to the later checks.
        /// </summary>
        private bool IsRoomSizeValid()
        {
            _maxX = _allSpawnedLines.Keys.Max(item => item.x);
            _minX = _allSpawnedLines.Keys.Min(item => item.x);
            _maxY = _allSpawnedLines.Keys.Max(item => item.y);
            _minY = _allSpawnedLines.Keys.Min(item => item.y);
            // The square root of the square gives the absolute difference, truncated to int.
            int xDiff = (int)Mathf.Sqrt(Mathf.Pow(_maxX - _minX, 2));
            int yDiff = (int)Mathf.Sqrt(Mathf.Pow(_maxY - _minY, 2));
            if (xDiff != DISTANCE_BETWEEN_POINTS && yDiff != DISTANCE_BETWEEN_POINTS) return true;
            blueprintMessageLogger.Show(BlueprintMessage.TooSmallRoom);
            return false;
        }
        /// <summary>
        /// Builds an undirected graph of outer line endpoints and accepts only one closed loop:
        /// every point must join exactly two lines, and a depth-first search from any point must
        /// reach all of them. Example: a rectangle of six segments passes; a branch gives a point
        /// three lines and fails; two separate loops pass the degree test, but the search reaches
        /// only one of them.
        /// </summary>
        private bool IsContinuousShape()
        {
            var graph = new Dictionary<Vector2, List<Vector2>>();

            foreach (var line in _outerLines.Values)
            {
                if (!graph.ContainsKey(line.startPoint))
                    graph[line.startPoint] = new List<Vector2>();
                if (!graph.ContainsKey(line.endPoint))
                    graph[line.endPoint] = new List<Vector2>();

                graph[line.startPoint].Add(line.endPoint);
                graph[line.endPoint].Add(line.startPoint);
            }

            foreach (var node in graph.Values)
            {
                if (node.Count != 2) return false;
            }

            var visitedNodes = new HashSet<Vector2>();
            Vector2 someStartNode = GetAnyNode(graph);
            Dfs(graph, someStartNode, visitedNodes);

            return visitedNodes.Count == graph.Count;
        }

        /// <summary>
        /// Recursive, so its depth grows with the length of the loop.
        /// </summary>
        private void Dfs(Dictionary<Vector2, List<Vector2>> graph, Vector2 node, HashSet<Vector2> visited)
        {
            visited.Add(node);
            foreach (var neighbor in graph[node])
            {
                if (!visited.Contains(neighbor))
                {
                    Dfs(graph, neighbor, visited);
                }
            }
        }

        /// <summary>
        /// Returns the first key in enumeration order, or the zero vector for an empty graph;
        /// TryCreateRoom only gets here with at least one outer line.
        /// </summary>
        private Vector2 GetAnyNode(Dictionary<Vector2, List<Vector2>> graph)
        {
            foreach (var k in graph.Keys)
            {
                return k;
            }
            return new Vector2();
        }
        #endregion
        #region Grouping lines by row/column

        /// <summary>
        /// Finds the top and bottom ends of the outline at its leftmost and rightmost x, using the
        /// extents from IsRoomSizeValid.
        /// </summary>
        private void GetShapeCornerPoints()
        {
            _shapeTopRightCorner = GetCorner(_maxX, isMaxY: true, isTop: true);
            _shapeBotRightCorner = GetCorner(_maxX, isMaxY: false, isTop: false);
            _shapeBotLeftCorner = GetCorner(_minX, isMaxY: false, isTop: false);
            _shapeTopLeftCorner = GetCorner(_minX, isMaxY: true, isTop: true);
        }

        /// <summary>
        /// Among lines keyed at this x, takes the one with the largest or smallest y key and
        /// returns its upper or lower end, as isTop chooses. The _outerLines indexer throws if that
        /// line is not outer.
        /// </summary>
        private Vector2 GetCorner(float x, bool isMaxY, bool isTop)
        {
            float compareTo = isMaxY ? float.NegativeInfinity : float.PositiveInfinity;
            foreach (Vector2 key in _allSpawnedLines.Keys.Where(c => c.x == x))
            {
                if ((isMaxY && key.y > compareTo) || (!isMaxY && key.y < compareTo))
                    compareTo = key.y;
            }
            Vector2 lineKey = new(x, compareTo);
            Line line = _outerLines[lineKey];
            return new(x, isTop ? line.GetBiggerY : line.GetSmallerY);
        }

        /// <summary>
        /// Walks each side of the outline from one shape corner to another, starting at the first
        /// line next to a corner: 84 below the top-left or top-right corner for the left and right
        /// sides, and 84 right of the top-left or bottom-left corner for the top and bottom.
        /// </summary>
        private void FillGroups()
        {
            GroupWalls(_shapeBotLeftCorner, new(_shapeTopLeftCorner.x, _shapeTopLeftCorner.y - HALF_POINTS_DISTANCE), Vector2.right, false);
            GroupWalls(_shapeBotRightCorner, new(_shapeTopRightCorner.x, _shapeTopRightCorner.y - HALF_POINTS_DISTANCE), Vector2.left, false);
            GroupWalls(_shapeTopRightCorner, new(_shapeTopLeftCorner.x + HALF_POINTS_DISTANCE, _shapeTopLeftCorner.y), Vector2.down, true);
            GroupWalls(_shapeBotRightCorner, new(_shapeBotLeftCorner.x + HALF_POINTS_DISTANCE, _shapeBotLeftCorner.y), Vector2.up, true);
        }

        /// <summary>
        /// Collects outer lines from firstLineCoords along the outline until one touches endCorner,
        /// then appends them to the group for groupKey. The second line fixes the direction: the
        /// neighbour further right for horizontal sides (smallerX), the neighbour going down for
        /// vertical ones. Example: on a left side of two vertical lines, the top line's neighbours
        /// are the top wall and the lower vertical line; the lower one is picked, touches the
        /// bottom-left corner, and the group holds both lines.
        /// </summary>
        private void GroupWalls(Vector2 endCorner, Vector2 firstLineCoords, Vector2 groupKey, bool smallerX)
        {
            _groupBuffer.Clear();
            Line firstLine = _outerLines[firstLineCoords];
            if (firstLine == null) return;
            _groupBuffer.Add(firstLine);
            if (CheckIfGroupFinish(firstLine, endCorner, _groupBuffer, groupKey)) return;
            Line nextLine = smallerX ? GetConnectedLines(firstLine).FirstOrDefault(l => l.GetSmallerX > firstLine.GetSmallerX) :
                GetConnectedLines(firstLine).FirstOrDefault(l => l.GetSmallerY <= firstLine.GetSmallerY);

            if (nextLine == null) return;
            _groupBuffer.Add(nextLine);
            if (CheckIfGroupFinish(nextLine, endCorner, _groupBuffer, groupKey)) return;
            FillRestOfTheGroup(nextLine, endCorner, _groupBuffer, groupKey);
        }

        /// <summary>
        /// Because IsContinuousShape ensures two lines per point, each line has at most one
        /// neighbour not yet collected; if none is found, the group is dropped without being
        /// stored.
        /// </summary>
        private void FillRestOfTheGroup(Line line, Vector2 endPoint, List<Line> groupBuffer, Vector2 groupKey)
        {
            Line nextLine = GetConnectedLines(line).FirstOrDefault(l => !groupBuffer.Contains(l));
            if (nextLine == null) return;
            _groupBuffer.Add(nextLine);
            if (CheckIfGroupFinish(nextLine, endPoint, groupBuffer, groupKey)) return;
            FillRestOfTheGroup(nextLine, endPoint, groupBuffer, groupKey);
        }

        /// <summary>
        /// Returns the outer lines sharing an end point with currentLine in a shared buffer that
        /// the next call overwrites, so callers must use the result before calling again.
        /// </summary>
        private List<Line> GetConnectedLines(Line currentLine)
        {
            _connectedLinesBuffer.Clear();
            _connectedLinesBuffer.AddRange(_outerLines.Values.Where(l => l.startPoint == currentLine.startPoint || l.startPoint == currentLine.endPoint || l.endPoint == currentLine.startPoint || l.endPoint == currentLine.endPoint));
            _connectedLinesBuffer.Remove(currentLine);
            return _connectedLinesBuffer;
        }

        /// <summary>
        /// Stores the collected lines only when this line ends at endPoint; otherwise the caller
        /// keeps walking.
        /// </summary>
        private bool CheckIfGroupFinish(Line line, Vector2 endPoint, List<Line> groupBuffer, Vector2 groupKey)
        {
            if (line == null) return false;
            if (!(line.endPoint == endPoint || line.startPoint == endPoint)) return false;
            _lineGroups[groupKey].AddRange(groupBuffer);
            return true;
        }

        #endregion

        #region Group outer columns

        /// <summary>
        /// Counts how many lines end at each point; a point on a closed outline gets 2.
        /// </summary>
        private void FillUsedPoints(Dictionary<Vector2, int> usedPointsCollection, List<Line> lines)
        {
            usedPointsCollection.Clear();
            foreach (var l in lines)
            {
                Vector2 startPoint = l.startPoint;
                Vector2 endPoint = l.endPoint;
                if (!usedPointsCollection.TryAdd(startPoint, 1)) usedPointsCollection[startPoint]++;
                if (!usedPointsCollection.TryAdd(endPoint, 1)) usedPointsCollection[endPoint]++;
            }
        }

        /// <summary>
        /// A point is a corner when exactly two lines from the collection lead from it to points
        /// 168 away, one horizontal and one vertical. Example: (0,0) linked to (168,0) and (0,168)
        /// is a corner; linked to (168,0) and (-168,0) it is a straight run; three links, as at a
        /// T-junction, do not count. Distances are compared exactly, so points must lie on the 168
        /// grid.
        /// </summary>
        private void GetCornerPoints(List<Vector2> cornerPointsCollection, List<Vector2> allPointsCollection, Dictionary<Vector2, Line> linesCollection)
        {
            cornerPointsCollection.Clear();
            foreach (Vector2 point in allPointsCollection)
            {
                _neighboursBuffer.Clear();
                foreach (Vector2 p in allPointsCollection)
                {
                    if (point == p) continue;
                    if (Vector2.Distance(point, p) != DISTANCE_BETWEEN_POINTS) continue;
                    if (LineExists(point, p, linesCollection))
                        _neighboursBuffer.Add(p);
                }
                if ((_neighboursBuffer.Count != 2) || (_neighboursBuffer[0].x == _neighboursBuffer[1].x) || (_neighboursBuffer[0].y == _neighboursBuffer[1].y)) continue;
                if (cornerPointsCollection.Contains(point)) continue;
                cornerPointsCollection.Add(point);
            }
        }

        /// <summary>
        /// Looks the line up by the same midpoint key that AddPoint used when spawning it.
        /// </summary>
        private bool LineExists(Vector2 currentPoint, Vector2 otherPoint, Dictionary<Vector2, Line> linesCollection)
        {
            Vector2 middlePointCoords = new((currentPoint.x + otherPoint.x) / 2, (currentPoint.y + otherPoint.y) / 2);
            return linesCollection.ContainsKey(middlePointCoords);
        }

        #endregion

        #region Rotate walls

        /// <summary>
        /// Sets worldRotation per column for vertical lines and per row for horizontal lines. Inner
        /// lines get the same value in both slots, so each inner orientation ends up with a single
        /// rotation.
        /// </summary>
        private void RotateWalls()
        {
            RotateLinesInRowOrColumn(COLUMNS_COUNT, ROWS_COUNT, Vector2.up, Vector3.zero, new Vector3(0, 0, 180), _outerLines);
            RotateLinesInRowOrColumn(ROWS_COUNT, COLUMNS_COUNT, Vector2.right, new Vector3(0, 0, -90), new Vector3(0, 0, 90), _outerLines);
            RotateLinesInRowOrColumn(COLUMNS_COUNT, ROWS_COUNT, Vector2.up, Vector3.zero, new Vector3(0, 0, 0), _innerLines);
            RotateLinesInRowOrColumn(ROWS_COUNT, COLUMNS_COUNT, Vector2.right, new Vector3(0, 0, 90), new Vector3(0, 0, 90), _innerLines);
        }

        /// <summary>
        /// Scans outerLoopMax columns or rows of innerLoopMax positions from
        /// _startSquareCoordinates, buffering the keys present in collection, then rotates that
        /// column's or row's lines. Vertical scans check 84 above each square and move down 168;
        /// horizontal scans check 84 to the right and move right 168. Example: the first vertical
        /// position is (-1180.5, 588), the first horizontal one (-1096.5, 504).
        /// </summary>
        private void RotateLinesInRowOrColumn(int outerLoopMax, int innerLoopMax, Vector2 step, Vector3 rotation1, Vector3 rotation2, Dictionary<Vector2, Line> collection)
        {
            Vector2 currentCoords = _startSquareCoordinates;
            bool isVertical = step == Vector2.up;
            for (int i = 0; i < outerLoopMax; i++)
            {
                for (int j = 0; j < innerLoopMax; j++)
                {
                    Vector2 pointOnPosition = currentCoords + step * HALF_POINTS_DISTANCE;
                    if (collection.ContainsKey(pointOnPosition))
                    {
                        _linesBuffer.Add(pointOnPosition);
                    }
                    currentCoords += isVertical ? new(0, -DISTANCE_BETWEEN_POINTS) : new(DISTANCE_BETWEEN_POINTS, 0);
                }
                RotateItemsInBuffer(rotation1, rotation2);
                _linesBuffer.Clear();
                // Moves to the next column to the right at the top row, or to the next row down at
                // the left column.
                currentCoords = isVertical ? new(currentCoords.x + DISTANCE_BETWEEN_POINTS, _startSquareCoordinates.y) : new(_startSquareCoordinates.x, currentCoords.y - DISTANCE_BETWEEN_POINTS);
            }
        }

        /// <summary>
        /// Lines alternate in scan order: the first, third and fifth found get rotation1, the
        /// second and fourth get rotation2.
        /// </summary>
        private void RotateItemsInBuffer(Vector3 rotation1, Vector3 rotation2)
        {
            for (int i = 0; i < _linesBuffer.Count; i++)
            {
                _allSpawnedLines[_linesBuffer[i]].worldRotation = i % 2 == 0 ? rotation1 : rotation2;
            }
        }

        #endregion

        #region Group outer columns

        /// <summary>
        /// For each side group, lists the outer corner points among its lines' ends, once each and
        /// in walk order.
        /// </summary>
        private void GroupOuterColumns()
        {
            _outerPointsGroups.Clear();
            foreach (var group in _lineGroups)
            {
                _outerPointsGroups.Add(group.Key, new());
                foreach (Line line in group.Value)
                {
                    if (_outerCornerPoints.Contains(line.startPoint))
                    {
                        if (!_outerPointsGroups[group.Key].Contains(line.startPoint))
                            _outerPointsGroups[group.Key].Add(line.startPoint);
                    }
                    if (_outerCornerPoints.Contains(line.endPoint))
                    {
                        if (!_outerPointsGroups[group.Key].Contains(line.endPoint))
                            _outerPointsGroups[group.Key].Add(line.endPoint);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Hands all lines, the side groups, their corner points and the inner corners to
        /// RoomCreationManager.
        /// </summary>
        private void CreateRoom()
        {
            RoomCreationManager.instance.CreateRoom(_allSpawnedLines.Values.ToList(), _lineGroups, _outerPointsGroups, _innerCornerPoints);
        }

        /// <summary>
        /// Unsubscribes from the static events so they no longer call into a destroyed drawer.
        /// </summary>
        private void OnDestroy()
        {
            Saving.SaveManager.OnGameLoaded -= CreateDefaultRoom;
            BlueprintUI.OnDeleteAllPressed -= RemoveAllPoints;
            Saving.SaveManager.OnSaveSlotChanged -= RemoveAllPoints;
        }
    }
}
