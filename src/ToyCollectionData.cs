/*
 * Serializable save record for one toy type: its level (-1 shows no toy on the shelf), its max
 * level, and the levels waiting to be shown, which the constructor starts empty and
 * ToyCollectionController plays and then clears.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NordeTix
{
	[Serializable]
	public class ToyCollectionData
	{
		[SerializeField]
		public ConveyorBeltItemType conveyorBeltItemType;
		[SerializeField]
		public int level = -1;
		[SerializeField]
		public int maxLevel;
		[SerializeField]
		public List<int> pendingLevels;

		public ToyCollectionData(ConveyorBeltItemType conveyorBeltItemType, int level, int maxLevel)
		{
			this.conveyorBeltItemType = conveyorBeltItemType;
			this.level = level;
			this.maxLevel = maxLevel;
			this.pendingLevels = new List<int>();
		}
	}
}
