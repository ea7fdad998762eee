using System.Collections.Generic;
using Pathfinding;
using UnityEngine;

namespace Mimenia.SDK.Road
{
    /// <summary>
    /// The town's road for cars: a set of nav grid cells of one world unit, centred on whole x and z
    /// like the A* grid. A dropped road builder lays a straight run from the nearest road cell to the
    /// drop, and pays its price once for each new cell.
    /// </summary>
    public class TheRoad : MonoBehaviour
    {
        public static TheRoad Instance { get; set; }

        /// <summary>
        /// The builder whose drop is being laid; it pays for the cells.
        /// </summary>
        public EntityRoadBuilder RoadBuilder { get; set; }

        public readonly Dictionary<Vector3, RoadPoint> Points = new Dictionary<Vector3, RoadPoint>();

        protected virtual void Awake()
        {
            Instance = this;
        }

        #region Building

        public void AddPoint(Vector3 _position)
        {
            List<Vector3> cells = GetRun(Cell(_position));
            if (cells.Count == 0) return;

            // Short of money, the payment window lays the run once it is paid.
            if (RoadBuilder.TakeMoney(cells.Count, () => Lay(cells), null))
            {
                Lay(cells);
            }
        }

        /// <summary>
        /// The cells that are not road yet on the way from the nearest road cell to _cell: first along
        /// x, then along z. The first cell of an empty road is _cell alone.
        /// </summary>
        List<Vector3> GetRun(Vector3 _cell)
        {
            var run = new List<Vector3>();
            Vector3 from = Points.Count > 0 ? Nearest(_cell).Cell : _cell;
            Vector3 step = from;
            AddToRun(run, step);
            while (step != _cell)
            {
                if (step.x != _cell.x) step.x += Mathf.Sign(_cell.x - step.x);
                else step.z += Mathf.Sign(_cell.z - step.z);
                AddToRun(run, step);
            }
            return run;
        }

        void AddToRun(List<Vector3> _run, Vector3 _cell)
        {
            if (!Points.ContainsKey(_cell)) _run.Add(_cell);
        }

        void Lay(List<Vector3> _cells)
        {
            foreach (Vector3 cell in _cells)
            {
                Points[cell] = new RoadPoint(cell);
            }
        }

        #endregion

        #region Finding

        static Vector3 Cell(Vector3 _position)
        {
            return new Vector3(Mathf.Round(_position.x), 0f, Mathf.Round(_position.z));
        }

        RoadPoint Nearest(Vector3 _cell)
        {
            RoadPoint nearest = null;
            foreach (RoadPoint point in Points.Values)
            {
                if (nearest == null || (point.Cell - _cell).sqrMagnitude < (nearest.Cell - _cell).sqrMagnitude)
                    nearest = point;
            }
            return nearest;
        }

        /// <summary>
        /// The road cell nearest the node; the node itself while there is no road.
        /// </summary>
        public static Vector3 GetNearestRoadPoint(GraphNode node)
        {
            if (Instance.Points.Count == 0) return node.position;
            return Instance.Nearest(Cell(node.position)).PointToWorld3D;
        }

        /// <summary>
        /// The cells from the road cell nearest _from to the one nearest _to, along the road; only the
        /// last one when the road does not join them.
        /// </summary>
        public List<Vector3> GetRoute(Vector3 _from, Vector3 _to)
        {
            var route = new List<Vector3>();
            if (Points.Count == 0) return route;
            Vector3 start = Nearest(Cell(_from)).Cell;
            Vector3 end = Nearest(Cell(_to)).Cell;
            var cameFrom = new Dictionary<Vector3, Vector3> { { start, start } };
            var open = new Queue<Vector3>();
            open.Enqueue(start);
            while (open.Count > 0 && !cameFrom.ContainsKey(end))
            {
                Vector3 cell = open.Dequeue();
                foreach (Vector3 next in new[] { cell + Vector3.right, cell - Vector3.right, cell + Vector3.forward, cell - Vector3.forward })
                {
                    if (Points.ContainsKey(next) && !cameFrom.ContainsKey(next))
                    {
                        cameFrom[next] = cell;
                        open.Enqueue(next);
                    }
                }
            }
            if (!cameFrom.ContainsKey(end)) return new List<Vector3> { Points[end].PointToWorld3D };
            for (Vector3 cell = end; cell != start; cell = cameFrom[cell])
            {
                route.Insert(0, Points[cell].PointToWorld3D);
            }
            route.Insert(0, Points[start].PointToWorld3D);
            return route;
        }

        #endregion

        /// <summary>
        /// One cell of the road.
        /// </summary>
        public class RoadPoint
        {
            public readonly Vector3 Cell;

            public RoadPoint(Vector3 _cell)
            {
                Cell = _cell;
            }

            public Vector3 PointToWorld3D
            {
                get { return Cell; }
            }
        }
    }
}
