using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Road
{
    /// <summary>
    /// A car of the town: drives along the road to a cell, then out to an exit, and stops there.
    /// </summary>
    public class TownUnit : Unit
    {
        private readonly Queue<Vector3> route = new Queue<Vector3>();

        public void Move(Vector3 _target, Vector3 _exit)
        {
            route.Clear();
            foreach (Vector3 point in TheRoad.Instance.GetRoute(transform.position, _target)) route.Enqueue(point);
            foreach (Vector3 point in TheRoad.Instance.GetRoute(_target, _exit)) route.Enqueue(point);
            route.Enqueue(_exit);
        }

        protected override void Update()
        {
            if (route.Count == 0) return;

            transform.position = Vector3.MoveTowards(transform.position, route.Peek(), GetSpeed() * Time.deltaTime);
            if ((route.Peek() - transform.position).sqrMagnitude > 1e-6f) return;

            route.Dequeue();
            if (route.Count == 0) RaiseStop();
        }
    }
}
