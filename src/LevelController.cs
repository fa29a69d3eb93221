/*
 * Runs the conveyor lanes of a match. It keeps one object pool of toy items per item type and
 * places items on lanes. Every 0.2 s of play it asks its own copy of LevelData for a new segment
 * once the highest toy has sunk below the spawn threshold. Initialize must run before anything
 * that touches the prefab map or pools; it wires each lane to this controller with its index, then
 * calls OnReset to restart the match clock and take a fresh level data copy. Placed items are
 * activated, registered for collision and announced by PutItemOnLane, and RecycleConveyorBeltItem
 * returns them to their pool.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NordeTix.Logic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace NordeTix
{
    public class LevelController : MonoBehaviour
    {
        /// <summary>
        /// Lane order in this array is the lane id used everywhere: Initialize passes index i to
        /// each lane, segment columns map onto it, and the min and max lane position getters read
        /// its first and last entries.
        /// </summary>
        [SerializeField] private ConveyorBeltController[] conveyorBeltControllers;
        /// <summary>
        /// Each prefab's ConveyorBeltItemType becomes its key in the prefab map, so no two prefabs
        /// may share a type; Initialize would throw on the duplicate key.
        /// </summary>
        [SerializeField] private ConveyorBeltItem[] conveyorBeltItemPrefabs;
        /// <summary>
        /// Replaced by a runtime copy in Awake and again on every OnReset, so the bucket and
        /// tutorial state kept during a match lives on the copy, not on the asset.
        /// </summary>
        [SerializeField] private LevelData levelData;
        [SerializeField] private CameraShakeController gameCameraShakeController;

        [SerializeField] private float laneEndPositionY = -1f;
        /// <summary>
        /// Full width of one lane in world units; GetConveyorBeltControllerFromPositionX accepts an
        /// x within half of it on either side of a lane's centre.
        /// </summary>
        [SerializeField] private float conveyorBeltWidth = .5f;
        /// <summary>
        /// A new segment is spawned only while the top of the highest toy is below this height, and
        /// the segment's lowest row is placed half a cell above it.
        /// </summary>
        [SerializeField] private float segmentSpawnHeightTreshold = 6.1f;

        /// <summary>
        /// Filled lazily per item type by ReserveConveyorBeltItem; RecycleConveyorBeltItem returns
        /// each item to the pool keyed by the item's own type.
        /// </summary>
        private Dictionary<int, UnityObjectPool<ConveyorBeltItem>> conveyorBeltItemTypeToObjectPool;
        private Dictionary<int, ConveyorBeltItem> conveyorBeltItemTypeToConveyorBeltItem;
        private bool isInitialized;
        /// <summary>
        /// Raised for each placed item and lowered for each recycled one.
        /// </summary>
        private int conveyorBeltItemCounter;
        /// <summary>
        /// Time.time at which the match clock last restarted; GetMatchDuration measures from it,
        /// and the lane speed curves in LevelData read that duration.
        /// </summary>
        private float matchStartTime;
        /// <summary>
        /// Counts down the spawn-check cooldown in UpdateLevelController; it may go slightly
        /// negative, and the overshoot is carried into the next interval.
        /// </summary>
        private float updateTimer;
        /// <summary>
        /// Passed by reference into LevelData.GetSegmentData, which can replace this array with a
        /// copy of a tutorial segment's speeds, so its length can change; UpdateConveyorBeltSpeed
        /// needs at least one entry per lane.
        /// </summary>
        private float[] laneSpeeds = new float[4];
        private const float UPDATE_COOLDOWN = .2f;

        private int numberOfRainbowBombTriggers;
        private int numberOfRainbowWeaponTriggers;

        public CameraShakeController GameCameraShakeController => gameCameraShakeController;
        public LevelData LevelData => levelData;

        public int NumberOfRainbowBombTriggers => numberOfRainbowBombTriggers;
        public int NumberOfRainbowWeaponTriggers => numberOfRainbowWeaponTriggers;

        private void Awake()
        {
            // Instantiate clones the ScriptableObject, so changes made during play land on the
            // clone and not on the shared asset.
            levelData = Instantiate(levelData);
        }

        public void IncrementRainbowBombTrigger()
        {
            numberOfRainbowBombTriggers++;
        }

        public void IncrementRainbowWeaponTrigger()
        {
            numberOfRainbowWeaponTriggers++;
        }

        /// <summary>
        /// Lanes are checked in array order and the bounds are strict. With a lane at x = 2 and
        /// width 0.5, any x in (1.75, 2.25) returns it; x = 1.75 exactly, or a point in a gap
        /// between lanes, gives null.
        /// </summary>
        public ConveyorBeltController GetConveyorBeltControllerFromPositionX(float x)
        {
            var halfWidth = conveyorBeltWidth * .5f;
            for (int i = 0; i < conveyorBeltControllers.Length; i++)
            {
                var laneX = conveyorBeltControllers[i].transform.position.x;
                if (x > laneX - halfWidth && x < laneX + halfWidth)
                {
                    return conveyorBeltControllers[i];
                }
            }

            return null;
        }

        public int GetWatchTimeScoreTarget()
        {
            return levelData.WatchVideoScoreTarget;
        }

        public float GetMatchDuration()
        {
            return Time.time - matchStartTime;
        }

        /// <summary>
        /// Moves the start forward, which shortens the reported duration, but never past the
        /// current time. With Time.time 100 and start 40, an offset of 30 gives start 70 and
        /// duration 30, while an offset of 80 is capped to start 100 and duration 0.
        /// </summary>
        public void SetSavemeTimeOffset(float timeInSeconds)
        {
            matchStartTime = Mathf.Min(Time.time, matchStartTime + timeInSeconds);
        }

        /// <summary>
        /// Tries each lane at most once, starting at a random lane and wrapping around: with four
        /// lanes and a start of 2 the order is 2, 3, 0, 1. If every lane would collide, nothing is
        /// placed.
        /// </summary>
        private void PutConveyorBeltItemOnAnyFreeLane(ConveyorBeltItemType conveyorBeltItemType,
            float itemHeight = 5.3f)
        {
            var triesLeft = conveyorBeltControllers.Length;

            var currentLaneId = Random.Range(0, conveyorBeltControllers.Length);

            while (triesLeft > 0)
            {
                if (CanDeployConveyorBeltItemOnLane(conveyorBeltItemType, currentLaneId, itemHeight))
                {
                    PutItemOnLane(currentLaneId, conveyorBeltItemType, itemHeight);
                    return;
                }

                triesLeft--;
                currentLaneId++;
                currentLaneId %= conveyorBeltControllers.Length;
            }
        }

        /// <summary>
        /// An out-of-range lane id counts as not deployable rather than throwing. The collision
        /// test uses the type's prefab, so the type needs an entry in the prefab map or the
        /// dictionary lookup throws.
        /// </summary>
        public bool CanDeployConveyorBeltItemOnLane(ConveyorBeltItemType conveyorBeltItemType, int laneId,
            float itemHeight)
        {
            if (laneId < 0 || laneId > conveyorBeltControllers.Length - 1)
                return false;
            return !conveyorBeltControllers[laneId]
                .WouldCollideWithItemOnLane(conveyorBeltItemTypeToConveyorBeltItem[(int) conveyorBeltItemType],
                    itemHeight);
        }


        /// <summary>
        /// The pool for a type is built on its first request, parented to this transform and using
        /// that type's prefab; later requests reuse it.
        /// </summary>
        public ConveyorBeltItem ReserveConveyorBeltItem(ConveyorBeltItemType conveyorBeltItemType)
        {
            if (!conveyorBeltItemTypeToObjectPool.ContainsKey((int) conveyorBeltItemType))
            {
                conveyorBeltItemTypeToObjectPool.Add((int) conveyorBeltItemType,
                    new UnityObjectPool<ConveyorBeltItem>(transform,
                        conveyorBeltItemTypeToConveyorBeltItem[(int) conveyorBeltItemType], 0, true));
            }

            return conveyorBeltItemTypeToObjectPool[(int) conveyorBeltItemType].Pull(false);
        }

        /// <summary>
        /// Reserves a pooled item and sets its tutorial flag and id before the lane receives it.
        /// </summary>
        public ConveyorBeltItem PutItemOnLane(int laneId, ConveyorBeltItemType conveyorBeltItemType, float itemHeight,
            bool isTutorial = false, int tutorialId = -1)
        {
            ConveyorBeltItem conveyorBeltItem = ReserveConveyorBeltItem(conveyorBeltItemType);

            conveyorBeltItem.isTutorial = isTutorial;
            conveyorBeltItem.tutorialId = tutorialId;

            PutItemOnLane(conveyorBeltItem, laneId, itemHeight);

            return conveyorBeltItem;
        }

        public void PutItemOnLane(ConveyorBeltItem conveyorBeltItem, int laneId, float itemHeight,
            int skinLevelIndex = -1)
        {
            // The item is made active before the lane takes it and before OnSpawn runs.
            conveyorBeltItem.gameObject.SetActive(true);
            conveyorBeltControllers[laneId].PutItemOnLane(conveyorBeltItem, itemHeight);
            conveyorBeltItem.OnSpawn();

            conveyorBeltItemCounter++;

            // -1 means pick a random skin. Integer Random.Range excludes its upper bound, hence
            // the + 1: with a toy collection level of 2, skins 0, 1 and 2 are possible.
            if (skinLevelIndex == -1)
            {
                int toyCollectionLevel =
                    JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetToyCollectionLevel(
                        conveyorBeltItem.ConveyorBeltItemType);
                skinLevelIndex = UnityEngine.Random.Range(0, toyCollectionLevel + 1);
            }

            conveyorBeltItem.SetSkinVariation(skinLevelIndex);

            // The collider is registered so collision lookups resolve back to this item; the spawn
            // event is raised last, once the item is fully set up.
            JuicyManager<CollisionMapManager>.Instance.RegisterObject(conveyorBeltItem.Collider2D, conveyorBeltItem);

            if (JuicyManager<GameLogicEventManager>.Instance.OnConveyorBeltItemSpawned != null)
                JuicyManager<GameLogicEventManager>.Instance.OnConveyorBeltItemSpawned(conveyorBeltItem);
        }

        /// <summary>
        /// The old lane is taken from the item itself, so the item must already sit on a lane; it
        /// is removed there before the target lane attaches it.
        /// </summary>
        public void AttachConveyorBeltItemToAnotherLane(ConveyorBeltItem item, int newLaneId)
        {
            item.ConveyorBeltController.RemoveConveyorBeltItemFromThisLane(item);
            conveyorBeltControllers[newLaneId].AttachExistingConveyorBeltItemToThisLane(item);
        }

        /// <summary>
        /// The match clock restarts on every call, but the maps and lane wiring are built only on
        /// the first; the closing OnReset restarts the clock again and resets lanes and level data.
        /// </summary>
        public void Initialize()
        {
            matchStartTime = Time.time;
            if (isInitialized) return;

            conveyorBeltItemTypeToObjectPool = new Dictionary<int, UnityObjectPool<ConveyorBeltItem>>();
            conveyorBeltItemTypeToConveyorBeltItem = new Dictionary<int, ConveyorBeltItem>();

            for (int i = 0; i < conveyorBeltItemPrefabs.Length; i++)
            {
                conveyorBeltItemTypeToConveyorBeltItem.Add((int) conveyorBeltItemPrefabs[i].ConveyorBeltItemType,
                    conveyorBeltItemPrefabs[i]);
            }

            for (int i = 0; i < conveyorBeltControllers.Length; i++)
            {
                conveyorBeltControllers[i].Initialize(this, i);
            }

            isInitialized = true;

            // Init all primed
            OnReset();
        }

        /// <summary>
        /// Resets every lane, restarts the match clock, takes a new level data copy and zeroes both
        /// rainbow trigger counters; pools and the prefab map are kept.
        /// </summary>
        public void OnReset()
        {
            for (int controllerId = conveyorBeltControllers.Length - 1; controllerId >= 0; controllerId--)
                conveyorBeltControllers[controllerId].OnReset();

            matchStartTime = Time.time;
            // Makes a fresh copy of the current copy. Instantiate carries only serialized fields,
            // so repeat counters, the tutorial list and the current bucket start anew.
            levelData = Instantiate(levelData);
            numberOfRainbowBombTriggers = 0;
            numberOfRainbowWeaponTriggers = 0;
        }

        /// <summary>
        /// Copies speeds by lane index; the array needs at least as many entries as there are
        /// lanes.
        /// </summary>
        private void UpdateConveyorBeltSpeed(float[] laneSpeeds)
        {
            for (int i = 0; i < conveyorBeltControllers.Length; i++)
            {
                conveyorBeltControllers[i].MovementSpeed = laneSpeeds[i];
            }
        }


        // to trigger events and stuff
        public void UpdateLevelController()
        {
            // update loop over controllers to trigger events on Controllers
            for (int i = 0; i < conveyorBeltControllers.Length; i++)
            {
                conveyorBeltControllers[i].UpdateConveyorBeltController();
            }

            // Lanes update on every frame, but the spawn check below runs only once the cooldown
            // has elapsed. With a timer of 0.05 and a 0.1 s frame the timer drops to -0.05; the
            // next frame runs the check and adds the cooldown, giving 0.15.
            if (updateTimer > 0f)
            {
                updateTimer -= Time.deltaTime;
                return;
            }

            // The debug text at the end is only refreshed on frames that get past this cooldown.
            updateTimer += UPDATE_COOLDOWN;

            // With no toys on any lane the default height 0 is used, which is below the default
            // threshold of 6.1, so an empty board spawns. With cellSizeY 1.25 the new segment
            // starts at 6.1 + 0.625 = 6.725.
            if (GetHighestToyPoint(0) < segmentSpawnHeightTreshold)
            {
                // spawns new segment

                SegmentData segmentData = levelData.GetSegmentData(ref laneSpeeds);
                SpawnSegment(segmentSpawnHeightTreshold + levelData.cellSizeY * .5f, segmentData,
                    segmentData.isTutorial,
                    segmentData.tutorialId);
                // Speeds are applied after the segment is placed, from the array GetSegmentData
                // has just filled or replaced.
                UpdateConveyorBeltSpeed(laneSpeeds);
            }

            //****DEBUG****//
            JuicyManager<GameStateManager>.Instance.GetCurrentUiController<MainUiController>().levelDebugText.text =
                levelData.GetLevelDebugText() + "\nTime:" + (int) GetMatchDuration();
        }

        /// <summary>
        /// Rows are walked from the last index to the first while the height climbs by one cell, so
        /// the last row lands lowest. For three rows starting at 6.725 with cells of 1.25: row 2 at
        /// 6.725, row 1 at 7.975, row 0 at 9.225.
        /// </summary>
        private void SpawnSegment(float startingHeight, SegmentData segmentData, bool isTutorial = false,
            int tutorialId = -1)
        {
            float currentHeight = startingHeight;
            ConveyorBeltItemType[,] data = segmentData.data;
            // A coin flip mirrors the whole segment across lanes: in a four-column segment, column
            // 0 goes to lane 3 and column 3 to lane 0.
            var reversed = Random.Range(0, 2) == 0;

            for (int rowId = data.GetLength(1) - 1; rowId >= 0; rowId--)
            {
                for (int laneId = 0; laneId < data.GetLength(0); laneId++)
                {
                    // Dummy cells place nothing.
                    if (data[laneId, rowId] == ConveyorBeltItemType.Dummy)
                        continue;

                    var actualLaneId = laneId;
                    if (reversed)
                    {
                        actualLaneId = data.GetLength(0) - 1 - laneId;
                    }


                    // The collision check only decides whether the tutorial flag and id are passed
                    // on; when it fails, the item is still placed without them and a message is
                    // logged.
                    if (CanDeployConveyorBeltItemOnLane(data[laneId, rowId], actualLaneId, currentHeight))
                    {
                        PutItemOnLane(actualLaneId, data[laneId, rowId], currentHeight, isTutorial, tutorialId);
                    }
                    else
                    {
                        PutItemOnLane(actualLaneId, data[laneId, rowId], currentHeight);
                        Debug.Log("can't deploy shit: " + data[laneId, rowId]);
                    }
                }

                currentHeight += levelData.cellSizeY;
            }
        }

        /// <summary>
        /// Restarting the clock makes the lane speed curves run from time 0 again after a tutorial.
        /// </summary>
        public void OnTutorialCompleted()
        {
            matchStartTime = Time.time;
        }

        /// <summary>
        /// Returns true at the first lane holding the type, false when no lane does.
        /// </summary>
        private bool DoesConveyorBeltItemExistOnAnyLane(ConveyorBeltItemType conveyorBeltItemType)
        {
            for (int i = 0; i < conveyorBeltControllers.Length; i++)
            {
                if (conveyorBeltControllers[i].ContainsConveyorBeltItemType(conveyorBeltItemType))
                    return true;
            }

            return false;
        }

        public void FixedUpdateLevelController()
        {
            // update loop over controllers to trigger events on Controllers
            for (int i = 0; i < conveyorBeltControllers.Length; i++)
            {
                conveyorBeltControllers[i].FixedUpdateConveyorBeltController();
            }
        }

        /// <summary>
        /// Returns the first lane's x, which is the smallest only if the lanes are ordered left to
        /// right; 0 when there are no lanes.
        /// </summary>
        public float GetMinLanePositionX()
        {
            if (conveyorBeltControllers.Length >= 1)
            {
                return conveyorBeltControllers[0].transform.position.x;
            }

            return 0;
        }

        /// <summary>
        /// Returns the last lane's x, the largest only if the lanes are ordered left to right; 0
        /// when there are no lanes.
        /// </summary>
        public float GetMaxLanePositionX()
        {
            if (conveyorBeltControllers.Length >= 1)
            {
                return conveyorBeltControllers[conveyorBeltControllers.Length - 1].transform.position.x;
            }

            return 0;
        }

        public float GetLaneEndPositionY()
        {
            return laneEndPositionY;
        }

        /// <summary>
        /// Returns the array itself, so changes made to it change this controller's lanes.
        /// </summary>
        public ConveyorBeltController[] GetConveyorBeltControllers()
        {
            return conveyorBeltControllers;
        }

        /// <summary>
        /// Builds a new list on each call, with lanes in array order and each lane's items in the
        /// order that lane returns them.
        /// </summary>
        public List<ConveyorBeltItem> GetActiveConveyorBeltItems()
        {
            List<ConveyorBeltItem> activeConveyorBeltItems = new List<ConveyorBeltItem>();
            for (int i = 0; i < conveyorBeltControllers.Length; i++)
            {
                var laneItems = conveyorBeltControllers[i].GetActiveConveyorBeltItems();
                for (int j = 0; j < laneItems.Count; j++)
                    activeConveyorBeltItems.Add(laneItems[j]);
            }

            return activeConveyorBeltItems;
        }

        /// <summary>
        /// The pool for the item's type must already exist, which holds for any item obtained
        /// through ReserveConveyorBeltItem.
        /// </summary>
        public void RecycleConveyorBeltItem(ConveyorBeltItem item)
        {
            item.OnDespawn();
            conveyorBeltItemTypeToObjectPool[(int) item.ConveyorBeltItemType].Put(item);
            conveyorBeltItemCounter--;
        }

        /// <summary>
        /// The highest item is chosen by its transform y, and its top edge is what is returned;
        /// with no item on any lane the given default comes back.
        /// </summary>
        public float GetHighestToyPoint(float defaultHeight)
        {
            var conveyorBeltItem = GetHighestConveyorBeltItem();
            if (conveyorBeltItem == null)
            {
                return defaultHeight;
            }

            return conveyorBeltItem.GetTopPositionY();
        }

        public ConveyorBeltItem GetHighestConveyorBeltItem()
        {
            ConveyorBeltItem highestConveyorBeltItem = null;
            float highestPoint = float.MinValue;
            for (int i = 0; i < conveyorBeltControllers.Length; i++)
            {
                var conveyorBeltItem = conveyorBeltControllers[i].GetHighestConveyorBeltItem();
                if (conveyorBeltItem == null)
                    continue;

                // Lanes with no item are skipped, and the strict comparison keeps the earlier lane
                // on a tie; null is returned when all lanes are empty.
                if (conveyorBeltItem.transform.position.y > highestPoint)
                {
                    highestConveyorBeltItem = conveyorBeltItem;
                    highestPoint = conveyorBeltItem.transform.position.y;
                }
            }


            return highestConveyorBeltItem;
        }
    }
}
