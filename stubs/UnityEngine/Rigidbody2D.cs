// Stand-in for the Unity engine's Rigidbody2D: only spin, kept as its transform's z angle; a HingeJoint2D turns it.
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        /// <summary>Degrees per second.</summary>
        public float angularVelocity { get; set; }

        /// <summary>Slows a coasting spin by a factor 1 / (1 + deltaTime * angularDrag) each frame.</summary>
        public float angularDrag { get; set; } = 0.05f;

        /// <summary>The transform's z angle, in degrees.</summary>
        public float rotation
        {
            get { return transform.eulerAngles.z; }
            set { transform.rotation = Quaternion.Euler(0f, 0f, value); }
        }

        public void MoveRotation(float angle)
        {
            rotation = angle;
        }
    }
}
