/*
 * Asset mapping each toy type to a per-level list of locked and unlocked sprites.
 * GetToyCollectionImageItem returns the entry at index level, or null when the type has no list or
 * the level is past its end. For example, a list of three gives items for levels 0 to 2 and null
 * for 3.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using UnityEngine;

namespace NordeTix
{
	[System.Serializable]
	public class ToyCollectionImageItem {
		[SerializeField]
		public Sprite lockedSprite;
		[SerializeField]
		public Sprite unlockedSprite;
	}

	[CreateAssetMenu(fileName="ToyCollectionImageData", menuName="NordeTix/ToyCollectionImageData")]
	public class ToyCollectionImageData : SerializedScriptableObject
	{
		[SerializeField]
		public Dictionary<ConveyorBeltItemType, List<ToyCollectionImageItem>> toyCollection;

		public ToyCollectionImageItem GetToyCollectionImageItem(ConveyorBeltItemType conveyorBeltItemType, int level) {
			
			List<ToyCollectionImageItem> toyCollectionImageItems = null;
			toyCollection.TryGetValue(conveyorBeltItemType, out toyCollectionImageItems);
			if (toyCollectionImageItems != null && level < toyCollectionImageItems.Count) {
				return toyCollectionImageItems[level];
			}
			return null;
		}
	}
}
