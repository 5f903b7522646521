/*
 * Saves and rebuilds the blueprint's drawn lines. Initialize must run first to supply the
 * dictionary of spawned lines keyed by position, the prefab and the parent. Save reads that
 * dictionary, and Load clears and refills the same instance, so the caller sees the restored
 * lines. After loading, a room is built from the lines if possible, and the game state is set from
 * the result.
 */
using System;
using System.Collections.Generic;
using BluePrint;
using GeneralSystems;
using Saving.SaveFiles;
using UnityEngine;

namespace Saving.SaveLoadSystems
{
    public class LinesSaveLoad : MonoBehaviour, ISavable
    {
        public Type SaveDataType => typeof(LinesSave);
        
        private Dictionary<Vector2, Line> _spawnedLines;
        private GameObject _linesPrefab;
        private Transform _linesParent;

        public void Initialize(Dictionary<Vector2, Line> spawnedLines, GameObject linesPrefab, Transform linesParent)
        {
            _spawnedLines = spawnedLines;
            _linesPrefab = linesPrefab;
            _linesParent = linesParent;
        }
        
        public void Load(object data)
        {
            if (data == null)
                return;
            
            LinesSave linesData = (LinesSave)data;
            // Loaded lines are keyed by their position, so two saved lines with the same position
            // make Dictionary.Add throw.
            _spawnedLines.Clear();

            for (int i = 0; i < linesData.startPoints.Count; i++)
            {
                Vector2 position = linesData.positions[i];
                Vector2 startPoint = linesData.startPoints[i];
                
                // The line is spawned at the origin with only the saved Z rotation; its place
                // comes from the anchored position set below.
                Line newLine = ObjectPlacer.Instance.GetObject(_linesPrefab, Vector3.zero, new Vector3(0, 0, linesData.rotations[i]), _linesParent).GetComponent<Line>();

                newLine.startPoint = startPoint;
                newLine.endPoint = linesData.endPoints[i];

                newLine.GetComponent<RectTransform>().anchoredPosition = position;

                _spawnedLines.Add(position, newLine);
            }
            
            // If a room can be built from the loaded lines, the game goes to MainMenu; otherwise
            // it stays in BluePrint.
            GameManager.UpdateGameState(LineDrawer.instance.TryCreateRoom() ? GameState.MainMenu : GameState.BluePrint);
        }

        public object Save()
        {
            LinesSave linesSave = new LinesSave();

            // Each list gets one entry per line in dictionary order, so index i across all lists
            // is one line.
            foreach (Vector2 position in _spawnedLines.Keys)
            {
                linesSave.positions.Add(position);
                linesSave.rotations.Add(_spawnedLines[position].transform.rotation.eulerAngles.z);
                linesSave.startPoints.Add(_spawnedLines[position].startPoint);
                linesSave.endPoints.Add(_spawnedLines[position].endPoint);
                linesSave.wallTypes.Add(_spawnedLines[position].wallType);
            }

            return linesSave;
        }
    }
}
