// Stand-in for the Unity engine's WaitForFixedUpdate: here a coroutine waits for the next frame.
namespace UnityEngine
{
    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }
}
