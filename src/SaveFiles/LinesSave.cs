/*
 * Serializable save of lines as lists of 2D positions, rotations, start points, end points and
 * wall types.
 */
using System.Collections.Generic;
using RoomCreation;
using UnityEngine;

namespace Saving.SaveFiles
{
    [System.Serializable]
    public class LinesSave
    {
        public List<Vector2> positions = new List<Vector2>();
        public List<float> rotations = new List<float>();
        public List<Vector2> startPoints = new List<Vector2>();
        public List<Vector2> endPoints = new List<Vector2>();
        public List<WallType> wallTypes = new List<WallType>();
    }
}
