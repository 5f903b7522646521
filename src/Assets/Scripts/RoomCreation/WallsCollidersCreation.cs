/*
 * Spawns one collider object per wall, column, inner wall and inner column through ObjectPlacer,
 * using each source object's position and rotation with the matching prefab, then raises
 * OnWallsCollidersGenerated. Every spawned object is remembered so that a switch to the BluePrint
 * state or an upcoming save-slot change can destroy them all.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GeneralSystems;
using Saving;
using UnityEngine;

namespace RoomCreation
{
    public class WallsCollidersCreation : MonoBehaviour
    {
        public static event Action OnWallsCollidersGenerated;
        
        [SerializeField]
        private GameObject wallCollider;
        
        [SerializeField]
        private GameObject columnCollider;
        
        [SerializeField]
        private GameObject innerWallCollider;
        
        [SerializeField]
        private GameObject innerColumnCollider;
        
        [SerializeField]
        private Transform defaultParent;

        private readonly List<GameObject> _spawnedColliders = new();

        private void Awake()
        {
            GameManager.OnGameStateChanged += ResetWallsColliders;
            SaveManager.OnBeforeSaveSlotChanged += ResetColliders;
        }

        /// <summary>
        /// Colliders from an earlier call are not cleared here; they accumulate until the next
        /// reset destroys all of them together. The event is raised only after all four lists are
        /// processed.
        /// </summary>
        public void CreateWallsColliders(List<GameObject> walls, List<GameObject> columns, List<GameObject> innerWalls, List<GameObject> innerColumns)
        {
            CreateColliders(walls, wallCollider);
            CreateColliders(columns, columnCollider);
            
            CreateColliders(innerWalls, innerWallCollider);
            CreateColliders(innerColumns, innerColumnCollider);
            
            OnWallsCollidersGenerated?.Invoke();
        }

        private void CreateColliders(List<GameObject> collection, GameObject colliderPrefab)
        {
            foreach (var col in collection.Select(wall => ObjectPlacer.Instance.GetObject(colliderPrefab,
                         wall.transform.position, wall.transform.rotation.eulerAngles, defaultParent)))
            {
                _spawnedColliders.Add(col);
            }
        }

        private void ResetWallsColliders(GameState state)
        {
            if (state != GameState.BluePrint) return;
            
            ResetColliders();
        }

        /// <summary>
        /// Destroy takes effect at the end of the frame, but the list is emptied immediately so a
        /// following CreateWallsColliders call records only its new colliders.
        /// </summary>
        private void ResetColliders()
        {
            foreach (var col in _spawnedColliders)
            {
                Destroy(col);
            }
            
            _spawnedColliders.Clear();
        }
        
        private void OnDestroy()
        {
            GameManager.OnGameStateChanged -= ResetWallsColliders;
            SaveManager.OnBeforeSaveSlotChanged -= ResetColliders;
        }
    }
}
