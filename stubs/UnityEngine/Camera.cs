// Stand-in for the Unity engine's Camera: renders nothing; screen and world points are the same.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Engine.GameObjects)
                {
                    if (go.tag == "MainCamera" && go.activeInHierarchy) return go.GetComponent<Camera>();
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
