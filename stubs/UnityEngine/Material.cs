// Stand-in for the Unity engine's Material: a blank shading asset.
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
