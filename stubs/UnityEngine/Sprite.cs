// Stand-in for the Unity engine's Sprite: a blank image asset.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
