// Stand-in for the Unity engine's HingeJoint2D: each frame turns the Rigidbody2D beside it, by its motor or coasting.
namespace UnityEngine
{
    public class HingeJoint2D : AnchoredJoint2D
    {
        public JointMotor2D motor { get; set; }

        public bool useMotor { get; set; }

        /// <summary>Called each frame by the Engine, in place of physics: the motor sets the speed, otherwise angular drag slows it.</summary>
        private void Update()
        {
            Rigidbody2D body = GetComponent<Rigidbody2D>();
            if (useMotor) body.angularVelocity = motor.motorSpeed;
            else body.angularVelocity /= 1f + Time.deltaTime * body.angularDrag;
            body.rotation += body.angularVelocity * Time.deltaTime;
        }
    }
}
