/*
 * Initialize must run before anything else: it stores the LevelController and lane id and builds
 * the shot pool that spawning, updating and resetting use. Items join the lane through
 * PutItemOnLane or AttachExistingConveyorBeltItemToThisLane, and they leave either by removal or
 * by recycling, which hands them back to the LevelController. MovementSpeed is set from outside
 * and drives both the frame update and the fixed step.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// One lane: carries its items down on the fixed step, scrolls its planks, and pools the shots
    /// of its shooting toys.
    /// </summary>
    public class ConveyorBeltController : MonoBehaviour
    {
        [SerializeField] private Plank[] planks;
        /// <summary>
        /// Defaults to 0.5; MainState sets 1 to match the one-unit plank spacing.
        /// </summary>
        [SerializeField] private float plankHeight = 0.5f;
        [SerializeField] private EnemyProjectileController tankProjectilePrefab;
        /// <summary>
        /// Three shots per lane are pooled unless the field is changed.
        /// </summary>
        [SerializeField] private int tankProjectilePoolSize = 3;

        private readonly List<ConveyorBeltItem> conveyorBeltItems = new List<ConveyorBeltItem>();
        private UnityObjectPool<EnemyProjectileController> tankProjectilePool;
        private LevelController levelController;
        private int laneId;

        public int LaneId => laneId;

        public float MovementSpeed { get; set; }

        public void Initialize(LevelController levelController, int laneId)
        {
            this.levelController = levelController;
            this.laneId = laneId;
            // The pool is created only here, so spawning, updating or resetting before Initialize
            // finds it null.
            tankProjectilePool = new UnityObjectPool<EnemyProjectileController>(transform, tankProjectilePrefab, tankProjectilePoolSize, true);
        }

        public LevelController GetLevelController()
        {
            return levelController;
        }

        public void PutItemOnLane(ConveyorBeltItem item, float height)
        {
            // x snaps to the lane's centre, y to the given height, and z is kept.
            item.transform.position = new Vector3(transform.position.x, height, item.transform.position.z);
            AttachExistingConveyorBeltItemToThisLane(item);
        }

        /// <summary>
        /// True when an item of this item's collider size at that height would overlap an item
        /// already on the lane.
        /// </summary>
        public bool WouldCollideWithItemOnLane(ConveyorBeltItem item, float height)
        {
            for (int i = 0; i < conveyorBeltItems.Count; i++)
            {
                ConveyorBeltItem other = conveyorBeltItems[i];
                // Skipped so that an item already on this lane never counts as colliding with
                // itself.
                if (other == item)
                {
                    continue;
                }

                // Half the sum of the two collider heights. Heights 0.8 and 0.6 give 0.7, so an
                // item at 3.0 blocks height 3.5 (gap 0.5) but not 3.7; a gap of exactly 0.7 is
                // allowed.
                float minDistance = (item.ItemCollider2DSize.y + other.ItemCollider2DSize.y) * 0.5f;
                if (Mathf.Abs(other.transform.position.y - height) < minDistance)
                {
                    return true;
                }
            }

            return false;
        }

        public void RemoveConveyorBeltItemFromThisLane(ConveyorBeltItem item)
        {
            conveyorBeltItems.Remove(item);
        }

        public void AttachExistingConveyorBeltItemToThisLane(ConveyorBeltItem item)
        {
            // The item's lane reference is updated even when it is already listed; Contains keeps
            // the list free of duplicates.
            item.ConveyorBeltController = this;
            if (!conveyorBeltItems.Contains(item))
            {
                conveyorBeltItems.Add(item);
            }
        }

        public bool ContainsConveyorBeltItemType(ConveyorBeltItemType conveyorBeltItemType)
        {
            return conveyorBeltItems.Exists(item => item.ConveyorBeltItemType == conveyorBeltItemType);
        }

        public List<ConveyorBeltItem> GetActiveConveyorBeltItems()
        {
            // Returns the live list, not a copy, so any change a caller makes changes the lane.
            return conveyorBeltItems;
        }

        public ConveyorBeltItem GetHighestConveyorBeltItem()
        {
            // Null when the lane is empty.
            ConveyorBeltItem highest = null;
            for (int i = 0; i < conveyorBeltItems.Count; i++)
            {
                if (highest == null || conveyorBeltItems[i].transform.position.y > highest.transform.position.y)
                {
                    highest = conveyorBeltItems[i];
                }
            }

            return highest;
        }

        public void RecycleConveyorBeltItem(ConveyorBeltItem item)
        {
            // Removed from this lane before the LevelController takes it back.
            conveyorBeltItems.Remove(item);
            levelController.RecycleConveyorBeltItem(item);
        }

        public void SpawnTankProjectile(Vector3 position)
        {
            EnemyProjectileController projectile = tankProjectilePool.Pull(true);
            projectile.transform.position = position;
            projectile.SetConveyorBeltController(this);
        }

        public void RecycleTankProjectile(EnemyProjectileController projectile)
        {
            tankProjectilePool.Put(projectile);
        }

        public void OnReset()
        {
            // Walked backwards because each recycle removes the item from conveyorBeltItems.
            for (int i = conveyorBeltItems.Count - 1; i >= 0; i--)
            {
                RecycleConveyorBeltItem(conveyorBeltItems[i]);
            }

            List<EnemyProjectileController> projectiles = tankProjectilePool.GetActiveObjects();
            for (int i = projectiles.Count - 1; i >= 0; i--)
            {
                RecycleTankProjectile(projectiles[i]);
            }
        }

        /// <summary>
        /// Each frame: moves the shots and scrolls the planks, sending one that passes the end
        /// back above the highest.
        /// </summary>
        public void UpdateConveyorBeltController()
        {
            List<EnemyProjectileController> projectiles = tankProjectilePool.GetActiveObjects();
            // Walked backwards so that a shot recycled during its own update would not shift the
            // ones still to be visited.
            for (int i = projectiles.Count - 1; i >= 0; i--)
            {
                projectiles[i].UpdateEnemyProjectileController(MovementSpeed, levelController.GetLaneEndPositionY());
            }

            for (int i = 0; i < planks.Length; i++)
            {
                planks[i].transform.position += Vector3.down * Time.deltaTime * MovementSpeed * planks[i].speedMultiplier;
                if (planks[i].transform.position.y < Plank.SCALE_END_WORLD_POSITION)
                {
                    // Finds the top over all planks and places the plank one plankHeight above it.
                    // With the top at 7 and plankHeight 1, the plank lands at 8.
                    float top = float.MinValue;
                    for (int j = 0; j < planks.Length; j++)
                    {
                        top = Mathf.Max(top, planks[j].transform.position.y);
                    }

                    Vector3 position = planks[i].transform.position;
                    position.y = top + plankHeight;
                    planks[i].transform.position = position;
                    planks[i].ResetAnimatedValues();
                }
            }
        }

        /// <summary>
        /// On the fixed step the items move; walked backwards on a copy since items leave the lane
        /// while it runs.
        /// </summary>
        public void FixedUpdateConveyorBeltController()
        {
            List<ConveyorBeltItem> items = new List<ConveyorBeltItem>(conveyorBeltItems);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                // Skips items that moved to another lane or were recycled earlier in this pass,
                // since the copy still holds them.
                if (items[i].ConveyorBeltController == this && conveyorBeltItems.Contains(items[i]))
                {
                    items[i].OnUpdate(MovementSpeed, levelController.GetLaneEndPositionY());
                }
            }
        }
    }
}
