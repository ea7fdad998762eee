// Stand-in for the Unity engine's Physics: a ray against the boxes of enabled BoxColliders on active
// objects (position plus center, size unrotated); the nearest box wins.
namespace UnityEngine
{
    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.MaxValue };
            foreach (GameObject go in Engine.GameObjects)
            {
                if (!go.activeInHierarchy) continue;
                foreach (BoxCollider box in go.GetComponents<BoxCollider>())
                {
                    float distance;
                    // The box ignores the transform's scale here. A ray whose origin is inside a
                    // box hits it at distance 0. Unity scales colliders and skips colliders that
                    // contain the ray's origin.
                    if (box.enabled && Hits(ray, box.transform.position + box.center, box.size * 0.5f, out distance) && distance < hitInfo.distance)
                        hitInfo = new RaycastHit { collider = box, distance = distance };
                }
            }
            return hitInfo.collider != null;
        }

        private static bool Hits(Ray ray, Vector3 center, Vector3 half, out float distance)
        {
            float near = 0f, far = float.MaxValue;
            Vector3 from = ray.origin - center;
            float[] os = { from.x, from.y, from.z }, ds = { ray.direction.x, ray.direction.y, ray.direction.z }, hs = { half.x, half.y, half.z };
            for (int i = 0; i < 3; i++)
            {
                float o = os[i], d = ds[i], h = hs[i];
                if (System.Math.Abs(d) < 1e-6f)
                {
                    if (o < -h || o > h) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (-h - o) / d, t2 = (h - o) / d;
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }
    }
}
