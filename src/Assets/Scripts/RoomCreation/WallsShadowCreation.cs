/*
 * Places one shadow object at each outer wall and column, keyed by the same side directions as the
 * groups copied in SetWallGroups, and shrinks or regrows them by side when the room rotates.
 * CreateShadows must run after SetWallGroups and before any rotation, since ToggleShadows indexes
 * the spawned dictionaries by side and throws for a missing key.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GeneralSystems;
using UnityEngine;

namespace RoomCreation
{
    public class WallsShadowCreation : MonoBehaviour
    {
        private const float ACTIVE_WALL_SCALE = 100;
        private const float TWEEN_DURATION = .35f;
        
        [SerializeField]
        private GameObject shadowPrefab;

        [SerializeField]
        private GameObject shadowColumnPrefab;
        
        [SerializeField]
        private Transform defaultParent;

        private Dictionary<Vector2, List<GameObject>> _wallGroups = new();
        private Dictionary<Vector2, List<GameObject>> _columnsGroups = new();
        
        /// <summary>
        /// Spawned shadows per side, keyed like the groups they were made from.
        /// </summary>
        private Dictionary<Vector2, List<GameObject>> _spawnedShadowsWalls = new();
        private Dictionary<Vector2, List<GameObject>> _spawnedShadowsColumns = new();

        private readonly List<GameObject> _disabledObjects = new();
        
        public void SetWallGroups(Dictionary<Vector2, List<GameObject>> wallsBuffer, Dictionary<Vector2, List<GameObject>> columnsBuffer)
        {
            _wallGroups = new Dictionary<Vector2, List<GameObject>>(wallsBuffer);
            _columnsGroups = new Dictionary<Vector2, List<GameObject>>(columnsBuffer);
        }

        private void Awake()
        {
            RoomRotation.OnRoomRotated += ToggleShadows;
        }

        public void CreateShadows()
        {
            ResetShadows();
            
            CreateShadowsForGroups(_wallGroups, shadowPrefab, _spawnedShadowsWalls);
            CreateShadowsForGroups(_columnsGroups, shadowColumnPrefab, _spawnedShadowsColumns);
        }

        /// <summary>
        /// Dictionary.Add throws on a key that already exists, which is why CreateShadows empties
        /// both spawned dictionaries through ResetShadows first.
        /// </summary>
        private void CreateShadowsForGroups(
            Dictionary<Vector2, List<GameObject>> groups, 
            GameObject prefab, 
            Dictionary<Vector2, List<GameObject>> spawnedShadows)
        {
            foreach (var group in groups)
            {
                spawnedShadows.Add(group.Key, new List<GameObject>());

                foreach (var shadow in group.Value.Select(wall => ObjectPlacer.Instance.GetObject(prefab,
                             wall.transform.position, wall.transform.rotation.eulerAngles, defaultParent)))
                {
                    spawnedShadows[group.Key].Add(shadow);
                }
            }
        }
        
        /// <summary>
        /// Destroyed shadows disappear at the end of the frame, but the dictionaries are emptied
        /// right away so new shadows can be added under the same keys.
        /// </summary>
        private void ResetShadows()
        {
            DestroySpawnedShadows(_spawnedShadowsWalls);
            DestroySpawnedShadows(_spawnedShadowsColumns);
            
            _spawnedShadowsWalls.Clear();
            _spawnedShadowsColumns.Clear();
        }

        private void DestroySpawnedShadows(Dictionary<Vector2, List<GameObject>> spawnedShadows)
        {
            foreach (var shadow in spawnedShadows.Values.SelectMany(shadows => shadows))
            {
                Destroy(shadow);
            }
        }
        
        /// <summary>
        /// Each angle picks the sides opposite to the pair WallHider hides: at 0, WallHider hides
        /// left and up, while here the right and down shadows shrink. The guard checks only the
        /// source groups, not whether shadows were spawned.
        /// </summary>
        private void ToggleShadows(int cameraAngle)
        {
            if (_wallGroups.Count == 0) return;
            
            Vector2 side1;
            Vector2 side2;
            switch (cameraAngle)
            {
                case 0: // floor left is hidden
                    side1 = Vector2.right;
                    side2 = Vector2.down;
                    break;
                case 90: // floor right is hidden
                    side1 = Vector2.up;
                    side2 = Vector2.right;
                    break;
                case 180: // ceil right is hidden
                    side1 = Vector2.up;
                    side2 = Vector2.left;
                    break;
                default: // ceil left is hidden
                    side1 = Vector2.down;
                    side2 = Vector2.left;
                    break;
            }
            
            TweenShadows(side1, side2, _spawnedShadowsWalls);
            TweenShadows(side1, side2, _spawnedShadowsColumns);
        }

        /// <summary>
        /// Each running tween is completed first, so its shadow jumps to the previous target and
        /// the new tween starts from there; the two given sides shrink to zero with InBack, and all
        /// others grow to 100 with OutBack.
        /// </summary>
        private void TweenShadows(Vector2 side1, Vector2 side2, Dictionary<Vector2, List<GameObject>> collection)
        {
            _disabledObjects.Clear();
            
            _disabledObjects.AddRange(collection[side1]);
            _disabledObjects.AddRange(collection[side2]);
            
            foreach (var obj in collection.SelectMany(group => group.Value))
            {
                obj.transform.DOComplete();
                bool toDisable = _disabledObjects.Contains(obj);
                float height = toDisable ? 0 : ACTIVE_WALL_SCALE;
                Ease easing = toDisable ? Ease.InBack : Ease.OutBack;
                
                TweenObject(obj, height, easing);
            }
        }
        
        /// <summary>
        /// Only width and height are tweened; depth keeps its current value.
        /// </summary>
        private void TweenObject(GameObject obj, float scale, Ease easing)
        {
            obj.transform.DOScale(new Vector3(scale, scale, obj.transform.localScale.z), TWEEN_DURATION).SetEase(easing);
        }
        
        private void OnDestroy()
        {
            RoomRotation.OnRoomRotated -= ToggleShadows;
        }
    }
}
