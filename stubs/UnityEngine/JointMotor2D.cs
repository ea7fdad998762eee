// Stand-in for the Unity engine's JointMotor2D: the speed a joint motor drives at.
namespace UnityEngine
{
    public struct JointMotor2D
    {
        /// <summary>Degrees per second.</summary>
        public float motorSpeed { get; set; }
    }
}
