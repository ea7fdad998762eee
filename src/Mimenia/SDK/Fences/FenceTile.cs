/*
 * Plain data holders: a house fence groups its tiles by house id and fence id, and each tile links
 * back to its fence, a pathfinding node, its scene object, its view and its facing direction.
 */
using System;
using System.Collections.Generic;
using Mimenia.SDK.Items;
using Mimenia.SDK.Tools;
using Pathfinding;
using UnityEngine;

namespace Mimenia.SDK.Fences {
	[Serializable]
	public class HouseFence {
		public ushort HouseId;
		public int FenceID;
		
		[HideInInspector]
		public List<FenceTile> FenceTiles = new List<FenceTile>();
	}
	
	public class FenceTile {
		public HouseFence Fence;

		public GraphNode Node {
			get;
			set;
		}

		public GameObject go {
			get;
			set;
		}

		public FenceView View {
			get;
			set;
		}
		
		public Direction Direction {
			get;
			set;
		}
	}
}
