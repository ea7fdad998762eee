// Stand-in for the Unity engine's Texture: a blank image.
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
