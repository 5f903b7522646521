/*
 * Identifies each sound effect; AudioManager keys its audio sources and its Storage lookups by
 * these values.
 */
namespace Audio
{
    public enum AudioClipType
    {
        Click,
        Hover,
        Placing,
        Removing,
        PaintingWalls,
        BlueprintError,
        BlueprintOpening,
        Screenshot,
        CarEngineStart,
        CatMeow
    }
}
