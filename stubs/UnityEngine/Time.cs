// Stand-in for the Unity engine's Time: game time that moves only when the host steps the Engine.
namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time;

        public static float time
        {
            get { return (float)s_Time; }
        }

        public static float deltaTime { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float dt)
        {
            deltaTime = dt;
            s_Time += dt;
        }

        internal static void Reset()
        {
            s_Time = 0;
            deltaTime = 0f;
            fixedDeltaTime = 0.02f;
        }
    }
}
