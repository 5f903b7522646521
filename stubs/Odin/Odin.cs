// Stand-in for Sirenix Odin Inspector: SerializedMonoBehaviour is a MonoBehaviour (the stand-in engine already
// copies every serialized field the game uses).
namespace Sirenix.OdinInspector
{
    public class SerializedMonoBehaviour : UnityEngine.MonoBehaviour { }
}
