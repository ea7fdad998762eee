// Stand-in for the Unity engine's Camera: renders nothing; screen and world points are the same.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>Stand-in: the first active camera (there is one in a scene).</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.GameObjects)
                {
                    Camera camera = go.activeInHierarchy ? go.GetComponent<Camera>() : null;
                    if (camera != null) return camera;
                }
                return null;
            }
        }

        /// <summary>Stand-in: the ray starts at the screen point itself and looks forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(position, Vector3.forward);
        }
    }
}
