/*
 * Snapshot of a surface's material IDs and colors, aligned index by index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GeneralSystems.Commands
{
    public struct WallMaterial
    {
        public List<string> MaterialIDs;
        public List<Color> MaterialColors;

        /// <summary>
        /// Both lists are copied, so later edits to the source lists leave the snapshot unchanged.
        /// </summary>
        public WallMaterial(List<string> materialIDs, List<Color> colors)
        {
            MaterialIDs = new List<string>(materialIDs);
            MaterialColors = new List<Color>(colors);
        }
    }
}
