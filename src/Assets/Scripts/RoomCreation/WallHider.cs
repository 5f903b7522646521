/*
 * Shrinks the wall and column groups on the two sides that face the camera whenever the room
 * rotates, and grows the rest back, using DOTween scale tweens on x and y only. SetWallGroups must
 * run first: it copies the side-keyed groups and records each object's child layers, which
 * SetActiveLayers and ShowAllWalls later restore. After a rotation, a coroutine waits out the
 * tween and moves every fully collapsed object and its children to the disabled layer at full
 * scale. A top-down camera blocks hiding and regrows everything, and a change to the BluePrint
 * state snaps all groups back to full size. Inner walls and columns are toggled separately by a UI
 * button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CameraSystems;
using DG.Tweening;
using GeneralSystems;
using RoomCreation.Walls;
using UnityEngine;
using UnityEngine.UI;

namespace RoomCreation
{
    public class WallHider : MonoBehaviour
    {
        /// <summary>
        /// Full scale on every axis; walls and columns rest at this value while shown.
        /// </summary>
        private const float ACTIVE_WALL_SCALE = 100;
        private const float TWEEN_DURATION = .35f;
        private const string ACTIVE_WALL_LAYER_NAME = "Walls";
        private const string DISABLED_WALL_LAYER_NAME = "MirrorOnly";
        
        /// <summary>
        /// Walls keyed by side direction; HideWalls indexes the two sides it picks, so every side
        /// its switch can return must be a key or the indexer throws.
        /// </summary>
        private Dictionary<Vector2, List<GameObject>> _wallGroups = new();
        private Dictionary<Vector2, List<GameObject>> _columnsGroups = new();
        private List<GameObject> _innerWalls = new();
        
        /// <summary>
        /// For each outer wall or column, its children's layers in child order, so entry i matches
        /// GetChild(i) when layers are restored. Inner walls are not recorded here.
        /// </summary>
        private readonly Dictionary<GameObject, List<int>> _objectsWithLayers = new();
        
        private bool _innerWallsShown = true;

        private int _activeWallLayer;
        private int _disabledWallLayer;
        
        /// <summary>
        /// Objects hidden by the latest call; after HideWalls it holds the hidden sides of both
        /// walls and columns, so the next TweenObjects first snaps those tweens to their end.
        /// </summary>
        private readonly List<GameObject> _disabledObjects = new();
        /// <summary>
        /// Set while the camera is in top view; HideWalls does nothing until it is cleared.
        /// </summary>
        private bool _isHidingBlocked;

        [SerializeField]
        private Button innerWallsToggleButton;
        
        private void Awake()
        {
            // These events are static, so OnDestroy must remove the same handlers.
            RoomRotation.OnRoomRotated += HideWalls;
            GameManager.OnGameStateChanged += ResetObjects;
            CameraControllerOrthographic.OnCameraTopStateChanged += ShowAllWalls;
            CameraControllerPerspective.OnCameraTopStateChanged += ShowAllWalls;

            _activeWallLayer = LayerMask.NameToLayer(ACTIVE_WALL_LAYER_NAME);
            _disabledWallLayer = LayerMask.NameToLayer(DISABLED_WALL_LAYER_NAME);
            
            innerWallsToggleButton.onClick.AddListener(ToggleInnerWalls);
        }

        private void ToggleInnerWalls()
        {
            _innerWallsShown = !_innerWallsShown;
            UpdateInnerWallsState();
        }

        /// <summary>
        /// Applies _innerWallsShown to inner walls and RoomCreationManager's inner columns: shown
        /// tweens to 100 on every axis with OutBack, hidden squashes height to 10 with InBack while
        /// width and depth stay at 100.
        /// </summary>
        private void UpdateInnerWallsState()
        {
            List<GameObject> group = new();
            group.AddRange(_innerWalls);
            group.AddRange(RoomCreationManager.instance.InnerColumns);
            
            foreach (var element in group)
            {
                Ease easing = _innerWallsShown ? Ease.OutBack : Ease.InBack;
                float height = _innerWallsShown ? ACTIVE_WALL_SCALE : 10;
                element.transform.DOScale(new Vector3(ACTIVE_WALL_SCALE, height, ACTIVE_WALL_SCALE), TWEEN_DURATION).SetEase(easing);
                element.GetComponent<BaseWall>().SetWallActiveState(_innerWallsShown);
            }
        }
        
        /// <summary>
        /// The dictionaries and list are copied, but the lists inside the dictionaries are shared
        /// with the caller. Clearing _objectsWithLayers first drops records of the previous room's
        /// objects. The inner-wall flag goes back to shown without any tween.
        /// </summary>
        public void SetWallGroups(Dictionary<Vector2, List<GameObject>> wallsBuffer, Dictionary<Vector2, List<GameObject>> columnsBuffer, List<GameObject> innerWalls)
        {
            _wallGroups = new Dictionary<Vector2, List<GameObject>>(wallsBuffer);
            _columnsGroups = new Dictionary<Vector2, List<GameObject>>(columnsBuffer);
            _innerWalls = new List<GameObject>(innerWalls);
            
            _objectsWithLayers.Clear();
            
            FillInChildren(wallsBuffer);
            FillInChildren(columnsBuffer);
            
            _innerWallsShown = true;
        }

        /// <summary>
        /// An object present in both buffers is recorded once, with the layers its children have at
        /// this moment.
        /// </summary>
        private void FillInChildren(Dictionary<Vector2, List<GameObject>> collection)
        {
            foreach (var obj in collection.SelectMany(group => group.Value))
            {
                if(_objectsWithLayers.ContainsKey(obj)) continue;
                
                _objectsWithLayers.Add(obj, new List<int>());
                foreach (Transform child in obj.transform)
                {
                    _objectsWithLayers[obj].Add(child.gameObject.layer);
                }
            }
        }

        /// <summary>
        /// Angles match 0, 90 and 180 exactly; any other value, such as 270 or -90, takes the
        /// default pair. Example: 90 hides the down and left groups of walls and columns.
        /// </summary>
        private void HideWalls(int cameraAngle)
        {
            if (_wallGroups.Count == 0 || _isHidingBlocked) return;
            
            Vector2 side1;
            Vector2 side2;
            switch (cameraAngle)
            {
                case 0: // floor left is hidden
                    side1 = Vector2.left;
                    side2 = Vector2.up;
                    break;
                case 90: // floor right is hidden
                    side1 = Vector2.down;
                    side2 = Vector2.left;
                    break;
                case 180: // ceil right is hidden
                    side1 = Vector2.down;
                    side2 = Vector2.right;
                    break;
                default: // ceil left is hidden
                    side1 = Vector2.up;
                    side2 = Vector2.right;
                    break;
            }
            
            TweenObjects(side1, side2, _columnsGroups);
            TweenObjects(side1, side2, _wallGroups);
            
            SetActiveLayers(side1, side2, _wallGroups, _columnsGroups);
            
            // Cancels a layer change still pending from an earlier rotation, which could otherwise
            // act on objects mid-tween; the new coroutine checks scales only after this rotation's
            // tweens have had their full duration.
            StopAllCoroutines();
            StartCoroutine(ChangeLayersCoroutine());
            
            // Reapplies the current inner-wall state after every rotation.
            UpdateInnerWallsState();
        }

        /// <summary>
        /// For one collection, shrinks the two given sides to zero width and height with InBack and
        /// grows all others to 100 with OutBack, telling each BaseWall whether it is active.
        /// </summary>
        private void TweenObjects(Vector2 side1, Vector2 side2, Dictionary<Vector2, List<GameObject>> collection)
        {
            foreach (GameObject wall in _disabledObjects)
            {
                wall.transform.DOComplete();
            }
            
            _disabledObjects.Clear();
            
            _disabledObjects.AddRange(collection[side1]);
            _disabledObjects.AddRange(collection[side2]);
            
            foreach (var obj in collection.SelectMany(group => group.Value))
            {
                bool toDisable = _disabledObjects.Contains(obj);
                
                obj.GetComponent<BaseWall>().SetWallActiveState(!toDisable);
                float height = toDisable ? 0 : ACTIVE_WALL_SCALE;
                Ease easing = toDisable ? Ease.InBack : Ease.OutBack;

                // A re-shown object may sit on the disabled layer at full scale, as
                // ChangeLayersCoroutine leaves it; collapsing it first makes it grow in instead of
                // appearing at full size.
                if (!toDisable && obj.layer == _disabledWallLayer)
                {
                    obj.transform.localScale = new Vector3(0, 0, ACTIVE_WALL_SCALE);
                }
                
                TweenObject(obj, height, easing);
            }
        }

        /// <summary>
        /// Checking x exactly equal to 0 selects objects whose shrink tween reached its end; each
        /// moves with its children to the disabled layer and gets scale 100 on every axis. The work
        /// sits inside the child loop, so objects with no children are left untouched.
        /// </summary>
        private IEnumerator ChangeLayersCoroutine()
        {
            yield return new WaitForSeconds(TWEEN_DURATION);
            foreach (var item in _objectsWithLayers)
            {
                Transform objectTransform = item.Key.transform;
                if (objectTransform.localScale.x == 0)
                {
                    for (int i = 0; i < objectTransform.childCount; i++)
                    {
                        objectTransform.gameObject.layer = _disabledWallLayer;
                        objectTransform.GetChild(i).gameObject.layer = _disabledWallLayer;
                        objectTransform.localScale = Vector3.one * ACTIVE_WALL_SCALE;
                    }
                }
            }
        }

        /// <summary>
        /// Objects in any of the four hidden groups keep their layers; every other recorded object
        /// returns to the active layer and its children to the layers saved by FillInChildren. The
        /// parent's layer is set inside the child loop, so a childless object keeps its layer.
        /// </summary>
        private void SetActiveLayers(Vector2 side1, Vector2 side2,
            Dictionary<Vector2, List<GameObject>> collection,
            Dictionary<Vector2, List<GameObject>> collection2)
        {
            _disabledObjects.Clear();
            _disabledObjects.AddRange(collection[side1]);
            _disabledObjects.AddRange(collection[side2]);
            _disabledObjects.AddRange(collection2[side1]);
            _disabledObjects.AddRange(collection2[side2]);
            
            foreach (var item in _objectsWithLayers)
            {
                Transform objectTransform = item.Key.transform;
                if (_disabledObjects.Contains(item.Key)) continue;
                
                for (int i = 0; i < objectTransform.childCount; i++)
                {
                    objectTransform.gameObject.layer = _activeWallLayer; 
                    objectTransform.GetChild(i).gameObject.layer = _objectsWithLayers[objectTransform.gameObject][i];
                }
            }
        }

        /// <summary>
        /// True blocks hiding and regrows every wall and column; false only lifts the block and
        /// cancels any pending layer change, leaving scales as they are.
        /// </summary>
        private void ShowAllWalls(bool isOnTop)
        {
            _isHidingBlocked = isOnTop;
            
            StopAllCoroutines();
            if (!isOnTop) return;
            
            ShowAllItems(_wallGroups);
            ShowAllItems(_columnsGroups);
            
            foreach (Transform t in _objectsWithLayers.Select(element => element.Key.transform))
            {
                // Objects on the disabled layer are collapsed to zero width and height, as
                // TweenObjects does for walls it re-shows, before their layers are restored.
                if (t.gameObject.layer == _disabledWallLayer)
                {
                    t.localScale = new Vector3(0, 0, ACTIVE_WALL_SCALE);
                }
                
                for (int i = 0; i < t.childCount; i++)
                {
                    t.gameObject.layer = _activeWallLayer;
                    t.GetChild(i).gameObject.layer = _objectsWithLayers[t.gameObject][i];
                }
            }
        }

        private void ShowAllItems(Dictionary<Vector2, List<GameObject>> collection)
        {
            foreach (var element in collection.SelectMany(element => element.Value))
            {
                TweenObject(element, ACTIVE_WALL_SCALE, Ease.OutBack);
            }
        }
        
        /// <summary>
        /// DOKill stops a running scale tween without completing it, so the new tween starts from
        /// the current scale; depth keeps its current value.
        /// </summary>
        private void TweenObject(GameObject obj, float scale, Ease easing)
        {
            obj.transform.DOKill();
            obj.transform.DOScale(new Vector3(scale, scale, obj.transform.localScale.z), TWEEN_DURATION).SetEase(easing);
        }

        private void ResetObjects(GameState state)
        {
            // Entering BluePrint completes running tweens, reactivates every wall and column and
            // sets it to 100 on all axes; layers are not changed here.
            if (state != GameState.BluePrint) return;

            ResetObjectsGroup(_wallGroups);
            ResetObjectsGroup(_columnsGroups);
        }

        private void ResetObjectsGroup(Dictionary<Vector2, List<GameObject>> group)
        {
            foreach (var obj in group.SelectMany(element => element.Value))
            {
                obj.transform.DOComplete();
                obj.SetActive(true);
                obj.transform.localScale = new Vector3(ACTIVE_WALL_SCALE, ACTIVE_WALL_SCALE, ACTIVE_WALL_SCALE);
            }
        }

        private void OnDestroy()
        {
            RoomRotation.OnRoomRotated -= HideWalls;
            GameManager.OnGameStateChanged -= ResetObjects;
            CameraControllerOrthographic.OnCameraTopStateChanged -= ShowAllWalls;
            CameraControllerPerspective.OnCameraTopStateChanged -= ShowAllWalls;
        }
    }
}
