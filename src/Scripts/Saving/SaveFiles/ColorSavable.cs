/*
 * Serializable RGBA colour with public float fields, so it can be stored in JSON save data.
 */
using System;

namespace Saving.SaveFiles
{
    [Serializable]
    public class ColorSavable
    {
        public float r, g, b, a;

        public ColorSavable(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }
}
