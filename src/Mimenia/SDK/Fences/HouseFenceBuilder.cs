using System.Collections.Generic;
using UnityEngine;

namespace Mimenia.SDK.Fences
{
    /// <summary>
    /// Handles taps on fence segments: a tapped segment becomes its fence's one door, a tapped door
    /// turns back into fence.
    /// </summary>
    public class HouseFenceBuilder : MonoBehaviour
    {
        public static HouseFenceBuilder Instance { get; set; }

        private readonly Dictionary<HouseFence, FenceView> doors = new Dictionary<HouseFence, FenceView>();

        private void Awake()
        {
            Instance = this;
        }

        public void OnClick(FenceView _view)
        {
            HouseFence fence = _view.Tile.Fence;
            FenceView door;
            if (doors.TryGetValue(fence, out door))
            {
                door.SetFence();
                doors.Remove(fence);
                if (door == _view)
                    return;
            }

            if (_view.SetDoor())
                doors[fence] = _view;
        }
    }
}
