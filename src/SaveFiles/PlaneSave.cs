/*
 * Holds the plane's saved color as a ColorSavable.
 */
using GeneralSystems.Commands;
using UnityEngine;

namespace Saving.SaveFiles
{
    public class PlaneSave
    {
        public ColorSavable planeColor;
    }
}
