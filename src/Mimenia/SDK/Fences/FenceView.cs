/*
 * Map object for one fence tile. It can switch its sprite between fence and door, registers on the
 * map at its tile's node, and forwards taps to the house fence builder.
 */
using Mimenia.SDK;
using Mimenia.SDK.Items;
using Pathfinding;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Mimenia.SDK.Fences {
    public class FenceView : MonoBehaviour, IMapObject {
        [SerializeField] Sprite Door;
        [SerializeField] Sprite Fence;
        public FenceTile Tile;

        void OnTap() {
            HouseFenceBuilder.Instance.OnClick(this);
        }

        /// <summary>
        /// Returns false and keeps the current sprite when no door sprite is assigned, so the
        /// caller learns whether a door could be shown.
        /// </summary>
        public bool SetDoor() {
            if (Door != null) {
                GetComponentInChildren<SpriteRenderer>().sprite = Door;
                return true;
            }

            return false;
        }

        public void SetFence() {
            if (Fence != null) {
                GetComponentInChildren<SpriteRenderer>().sprite = Fence;
            }
        }

        public void Set() {
            // Needs Tile and its Node set first, and converts the node position to a world
            // Vector3.
            MapSimple.Instance.ObjectPut(this, (Vector3) Tile.Node.position);
        }

        void OnDestroy() {
            MapSimple.Instance.ObjectRemove(this);
        }

        /// <summary>
        /// Shared footprint for every fence view, half a unit on x and on z.
        /// </summary>
        static Vector3 size = new Vector3(0.5f, 0f, 0.5f);

        public Vector3 Size {
            get { return size; }
        }

        public bool IsClickable {
            get { return true; }
        }

        public bool IsDynamic {
            get { return false; }
        }

        GameObject IMapObject.gameObject {
            get { return this.gameObject; }
        }

        Transform IMapObject.transform {
            get { return this.transform; }
        }

        void IClickable.OnTap() {
            OnTap();
        }
    }
}
