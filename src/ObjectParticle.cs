using UnityEngine;

/// <summary>
/// Throws its object: speed under gravity and drag, bouncing on the height it started from. A
/// non-negative Life stops the motion after that many seconds.
/// </summary>
public class ObjectParticle : MonoBehaviour
{
    public Vector3 Speed;
    public Vector3 Gravity;
    public Vector3 Drag = Vector3.one;
    public Vector3 BounseKoef = Vector3.one;
    public bool UseBounce;
    public int Life = -1;

    private float ground;
    private float age;

    void Start()
    {
        ground = transform.position.y;
    }

    void Update()
    {
        float dt = Time.deltaTime;
        age += dt;
        if (Life >= 0 && age >= Life)
        {
            Destroy(this);
            return;
        }

        Speed = Vector3.Scale(Speed + Gravity * dt, Drag);
        var position = transform.position + Speed * dt;
        if (UseBounce && position.y < ground)
        {
            position.y = ground;
            Speed = Vector3.Scale(Speed, BounseKoef);
        }
        transform.position = position;
    }
}
