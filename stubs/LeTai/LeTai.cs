// Stand-in for LeTai's Translucent Image: a UI Image whose blur is not rendered; it keeps its sprite blending.
namespace LeTai.Asset.TranslucentImage
{
    public class TranslucentImage : UnityEngine.UI.Image
    {
        public float spriteBlending = 0.65f;
    }
}
