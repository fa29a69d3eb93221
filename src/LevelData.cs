/*
 * Holds a level's spawn tables and decides, each time the level controller asks, which segment
 * comes next and how fast the lanes run. GetSegmentData serves the test bucket when test mode is
 * on, then any tutorial segments the player's high score unlocks, and otherwise walks through the
 * segment buckets from the one the skip rules pick. A bucket draws a segment by a weighted roll
 * over eight categories, sets every lane speed from its curve at the current match duration, and
 * counts down its repetitions before the next bucket takes over.
 */
using System;
using System.Collections.Generic;
using NordeTix.Logic;
using Sirenix.OdinInspector;
using UnityEngine;
using Vector4 = UnityEngine.Vector4;

namespace NordeTix
{
    [CreateAssetMenu(fileName = "LevelData", menuName = "NordeTix/LevelData")]
    public class LevelData : SerializedScriptableObject
    {
        /// <summary>
        /// A dictionary field, which plain Unity serialization does not store; the Odin
        /// SerializedScriptableObject base saves it.
        /// </summary>
        [SerializeField] private Dictionary<ConveyorBeltItemType, Texture> toyTypeToTextureMap;

        [ListDrawerSettings(ShowIndexLabels = true)]
        [SerializeField]
        private List<SegmentBucket> segmentBuckets;

        /// <summary>
        /// The array index is the tutorial id, and entries are checked in array order, so an
        /// earlier entry is returned first whenever several are unlocked.
        /// </summary>
        [SerializeField] private TutorialSegment[] tutorialSegments;

        /// <summary>
        /// Scanned from the end, so the last rule whose threshold the high score reaches decides
        /// the starting bucket.
        /// </summary>
        [SerializeField] private BucketSkipRule[] bucketSkipRules;
        [SerializeField] private int watchVideoScoreTarget = 80;

        /// <summary>
        /// Together with a non-null testBucket, makes GetSegmentData draw only from testBucket.
        /// </summary>
        [SerializeField] private bool enableTestBucket;

        [SerializeField] private SegmentBucket testBucket;

        /// <summary>
        /// Vertical spacing of segment rows, read by the level controller; it is not saved with the
        /// asset.
        /// </summary>
        [NonSerialized] public float cellSizeY = 1.25f;

        /// <summary>
        /// Indexes into tutorialSegments already handed out by this copy, so each tutorial is
        /// returned at most once per copy.
        /// </summary>
        private List<int> alreadySpawnedTutorialsThisMatch = new List<int>(); // to spawn tutorial only once

        /// <summary>
        /// Null until the first bucket is picked; while it is null, tutorials are offered before
        /// any bucket.
        /// </summary>
        private SegmentBucket currentBucket;
        private int currentBucketId;

        [Serializable]
        public class SegmentBucket
        {
            [Title("", null)] [PropertyOrder(-2)] public string bucketName;
            [HideIf("ShouldHideDetailedErrorMessage")] [GUIColor(1f, 0, 0, 1f)] [SerializeField]
            private string detailedChancesError;
            /// <summary>
            /// Each chance is a weight on a roll from 0 to 100; editing any of the eight reruns
            /// OnChanceChanged, which shows an error unless they add up to exactly 100.
            /// </summary>
            [OnValueChanged("OnChanceChanged")]
            [SerializeField]
            [Range(0f, 100f)]
            private int chanceBasicToy;

            [OnValueChanged("OnChanceChanged")]
            [SerializeField]
            [Range(0f, 100f)]
            private int chancelaneChangerToy;

            [OnValueChanged("OnChanceChanged")]
            [SerializeField]
            [Range(0f, 100f)]
            private int chanceHeavyToy;

            [OnValueChanged("OnChanceChanged")]
            [SerializeField]
            [Range(0f, 100f)]
            private int chanceHidingToy;

            [OnValueChanged("OnChanceChanged")]
            [SerializeField]
            [Range(0f, 100f)]
            private int chanceShootingToy;

            [OnValueChanged("OnChanceChanged")]
            [SerializeField]
            [Range(0f, 100f)]
            private int chanceSplittingToy;

            [OnValueChanged("OnChanceChanged")]
            [SerializeField]
            [Range(0f, 100f)]
            private int chanceBombPowerup;

            [OnValueChanged("OnChanceChanged")]
            [SerializeField]
            [Range(0f, 100f)]
            private int chanceRainbowGun;

            public List<SegmentData> basicToySegments;
            public List<SegmentData> laneChangerToySegments;
            public List<SegmentData> heavyToySegments;
            public List<SegmentData> hidingToySegments;
            public List<SegmentData> shootingToySegments;
            public List<SegmentData> splittingToySegments;
            public List<SegmentData> bombPowerupSegments;
            public List<SegmentData> rainbowGunPowerupSegments;
            /// <summary>
            /// How many segments this bucket gives before GetSegmentData moves on; repetitions
            /// counts down from it at run time.
            /// </summary>
            public int numberOfLevelRepetitions = 1;
            /// <summary>
            /// Decremented by every draw, and GetSegmentData switches buckets only when it equals
            /// exactly 0; with numberOfLevelRepetitions at 0 it goes negative and the bucket is
            /// never left.
            /// </summary>
            [NonSerialized] public int repetitions = 1;

            /// <summary>
            /// Lane speed as a function of match duration in seconds, evaluated on each draw.
            /// </summary>
            public AnimationCurve lanesSpeedsOverMatchTimeAc;

            /// <summary>
            /// Index of the last drawn segment within its category list; it is only used in the
            /// debug text.
            /// </summary>
            private int currentSegmentId;

            [SerializeField] [HideInInspector] private bool displayChanceCheckError = true;

            private bool ShouldHideDetailedErrorMessage()
            {
                return !displayChanceCheckError;
            }

            /// <summary>
            /// Example: 50 + 30 + 20 with the rest at 0 sums to 100 and hides the error, while 50 +
            /// 30 shows "Sum is: 80". The message is only rewritten when the sum is wrong.
            /// </summary>
            private void OnChanceChanged()
            {
                int chanceSum = 0;

                chanceSum += chanceBasicToy;
                chanceSum += chancelaneChangerToy;
                chanceSum += chanceHeavyToy;
                chanceSum += chanceHidingToy;
                chanceSum += chanceShootingToy;
                chanceSum += chanceSplittingToy;
                chanceSum += chanceBombPowerup;
                chanceSum += chanceRainbowGun;

                displayChanceCheckError = !(chanceSum == 100);

                if (displayChanceCheckError)
                {
                    detailedChancesError = "Sum is: " + chanceSum;
                }
            }

            /// <summary>
            /// Only resets the repetition counter to numberOfLevelRepetitions; the segment itself
            /// is picked at random on every draw.
            /// </summary>
            public void RandomizeStartingSegment()
            {
                repetitions = this.numberOfLevelRepetitions;
            }


            public SegmentData GetNextSegmentData(ref float[] laneSpeeds)
            {
                SegmentData segmentData = null;
                // Integer Random.Range excludes its upper bound, so the roll is 0 to 100
                // inclusive. Each branch adds the next chance to a running total and takes the
                // first category whose total the roll does not exceed: with 50, 30 and 20 for the
                // first three, rolls 0 to 50 pick a basic toy segment, 51 to 80 a lane changer
                // segment and 81 to 100 a heavy one.
                int rand = UnityEngine.Random.Range(0, 101);
                var addVal = chanceBasicToy;

                int max = 0;
                if (rand <= addVal)
                {
                    currentSegmentId = UnityEngine.Random.Range(0, this.basicToySegments.Count);
                    max = this.basicToySegments.Count - 1;
                    segmentData = this.basicToySegments[currentSegmentId];
                }
                else
                {
                    addVal += chancelaneChangerToy;
                    if (rand <= addVal)
                    {
                        currentSegmentId = UnityEngine.Random.Range(0, this.laneChangerToySegments.Count);
                        max = this.laneChangerToySegments.Count - 1;
                        segmentData = this.laneChangerToySegments[currentSegmentId];
                    }
                    else
                    {
                        addVal += chanceHeavyToy;
                        if (rand <= addVal)
                        {
                            currentSegmentId = UnityEngine.Random.Range(0, this.heavyToySegments.Count);
                            max = this.heavyToySegments.Count - 1;
                            segmentData = this.heavyToySegments[currentSegmentId];
                        }
                        else
                        {
                            addVal += chanceHidingToy;
                            if (rand <= addVal)
                            {
                                currentSegmentId = UnityEngine.Random.Range(0, this.hidingToySegments.Count);
                                max = this.hidingToySegments.Count - 1;
                                segmentData = this.hidingToySegments[currentSegmentId];
                            }
                            else
                            {
                                addVal += chanceShootingToy;
                                if (rand <= addVal)
                                {
                                    currentSegmentId = UnityEngine.Random.Range(0, this.shootingToySegments.Count);
                                    max = this.shootingToySegments.Count - 1;
                                    segmentData = this.shootingToySegments[currentSegmentId];
                                }
                                else
                                {
                                    addVal += chanceSplittingToy;
                                    if (rand <= addVal)
                                    {
                                        currentSegmentId = UnityEngine.Random.Range(0, this.splittingToySegments.Count);
                                        max = this.splittingToySegments.Count - 1;
                                        segmentData = this.splittingToySegments[currentSegmentId];
                                    }
                                    else
                                    {
                                        addVal += chanceBombPowerup;
                                        if (rand <= addVal)
                                        {
                                            currentSegmentId =
                                                UnityEngine.Random.Range(0, this.bombPowerupSegments.Count);
                                            max = this.bombPowerupSegments.Count - 1;
                                            segmentData = this.bombPowerupSegments[currentSegmentId];
                                        }
                                        else
                                        {
                                            addVal += chanceRainbowGun;
                                            if (rand <= addVal)
                                            {
                                                currentSegmentId = UnityEngine.Random.Range(0,
                                                    this.rainbowGunPowerupSegments.Count);
                                                max = this.rainbowGunPowerupSegments.Count - 1;
                                                segmentData = this.rainbowGunPowerupSegments[currentSegmentId];
                                            }
                                            else
                                            {
                                                // Reached when the roll is above the sum of all
                                                // eight chances; a random rainbow gun segment is
                                                // used and a message is logged.
                                                Debug.Log("WTF???");
                                                segmentData =
                                                    this.rainbowGunPowerupSegments[
                                                        UnityEngine.Random.Range(0,
                                                            this.rainbowGunPowerupSegments.Count)];
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Every lane gets the same speed, read from this bucket's curve at the current
                // match duration.
                float laneSpeed = GetLaneSpeedForCurrentMatchTime(-1);
                for (int i = 0; i < laneSpeeds.Length; i++)
                {
                    laneSpeeds[i] = laneSpeed;
                }

                // Formatted before the decrement, so in a bucket with three repetitions the first
                // draw shows 0/3 and the second 1/3.
                repetitionInfo = string.Format("Repetition: {0}/{1}", numberOfLevelRepetitions - repetitions,
                    numberOfLevelRepetitions);
                levelInfo = string.Format("Level: {0}/{1} ({2})", currentSegmentId, max, segmentData.name);

                // After numberOfLevelRepetitions draws this reaches 0, which GetSegmentData checks
                // on its next call.
                repetitions--;
                return segmentData;
            }


            /// <summary>
            /// A negative time asks the running level controller for the match duration, so the
            /// default call needs an active match; passing a time, as the test path does with 0,
            /// skips that lookup.
            /// </summary>
            public float GetLaneSpeedForCurrentMatchTime(float time = -1)
            {
                if (time < 0)
                    time = JuicyManager<GameStateManager>.Instance.GetCurrentLogicController<MainLogicController>()
                        .GetLevelController().GetMatchDuration();

                return this.lanesSpeedsOverMatchTimeAc.Evaluate(time);
            }
        }

        /// <summary>
        /// Pairs a segment with the high score needed before it is offered.
        /// </summary>
        [Serializable]
        public class TutorialSegment
        {
            public SegmentData segmentData;
            public int scoreTreshold;
        }

        /// <summary>
        /// Maps a high score threshold to the index of the bucket to start from.
        /// </summary>
        [Serializable]
        public class BucketSkipRule
        {
            public int scoreTreshold;
            public int skipToBucket;
        }

        /// <summary>
        /// Stays at its last value while the test bucket is in use, since that path never sets it.
        /// </summary>
        public int GetCurrentBucketId()
        {
            return currentBucketId;
        }

        public Dictionary<ConveyorBeltItemType, Texture> ToyTypeToTextureMap => toyTypeToTextureMap;

        public int WatchVideoScoreTarget
        {
            get { return watchVideoScoreTarget; }
            set { watchVideoScoreTarget = value; }
        }

        /// <summary>
        /// Static, so every LevelData copy, including the controller's per-match copies, writes and
        /// reads the same debug lines.
        /// </summary>
        static string bucketInfo;
        static string levelInfo;
        static string repetitionInfo;
        static string laneSpeedInfo;

        public string GetLevelDebugText()
        {
            return bucketInfo + "\n" + levelInfo + "\n" + repetitionInfo + "\n" + laneSpeedInfo;
        }

        /// <summary>
        /// Offers the first tutorial, in array order, whose threshold the high score reaches, whose
        /// index the player has not completed and which this copy has not handed out yet. The
        /// chosen index is recorded and written into the segment as its tutorial id; null means
        /// none qualifies.
        /// </summary>
        private TutorialSegment TryToGetNextTutorialSegment()
        {
            List<int> completedLevelTutorialIds =
                JuicyManager<PlayerManager>.Instance.PlayerStatsController.CompletedLevelTutorialIds;

            for (int i = 0; i < tutorialSegments.Length; i++)
            {
                if (JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetHighScore() >=
                    tutorialSegments[i].scoreTreshold && !completedLevelTutorialIds.Contains(i) &&
                    !alreadySpawnedTutorialsThisMatch.Contains(i))
                {
                    alreadySpawnedTutorialsThisMatch.Add(i);
                    tutorialSegments[i].segmentData.tutorialId = i;
                    return tutorialSegments[i];
                }
            }

            return null;
        }

        public SegmentData GetSegmentData(ref float[] laneSpeeds)
        {
            // Test mode draws from testBucket while one is set. Skip rules only choose which
            // bucket's curve sets the starting speeds, evaluated at time 0.
            if (enableTestBucket && testBucket != null)
            {
                SegmentBucket skippedToTestBucket = null;
                // The same end-first scan as the normal path; only the first match from the end is
                // used, and bucket 0 is the fallback.
                for (int i = bucketSkipRules.Length - 1; i >= 0; i--)
                {
                    if (JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetHighScore() >=
                        bucketSkipRules[i].scoreTreshold)
                    {
                        int skipToBucket = bucketSkipRules[i].skipToBucket;
                        skippedToTestBucket = segmentBuckets[skipToBucket];
                        break;
                    }
                }

                if (skippedToTestBucket == null)
                {
                    skippedToTestBucket = segmentBuckets[0];
                }

                float laneSpeed = skippedToTestBucket.GetLaneSpeedForCurrentMatchTime(0);
                for (int i = 0; i < laneSpeeds.Length; i++)
                {
                    laneSpeeds[i] = laneSpeed;
                }

                bucketInfo = string.Format("Bucket: {0}", testBucket.bucketName);

                // GetNextSegmentData then writes every entry of laneSpeeds from testBucket's own
                // curve at the current match duration.
                var segmentData = testBucket.GetNextSegmentData(ref laneSpeeds);


                laneSpeedInfo = string.Format("Speeds: {0}/{1}/{2}/{3}", laneSpeeds[0], laneSpeeds[1], laneSpeeds[2],
                    laneSpeeds[3]);

                return segmentData;
            }

            //try to get tutorial segment
            if (currentBucket == null)
            {
                // Tutorials are only offered before a bucket has been chosen, and each call
                // returns the next unlocked one: with thresholds 0, 50 and 200 and a high score of
                // 100, calls return tutorial 0, then tutorial 1, then fall through to bucket
                // selection.
                TutorialSegment tutorialSegment = TryToGetNextTutorialSegment();
                if (tutorialSegment != null)
                {
                    // Replaces the caller's array with a copy of the segment's own speeds, so
                    // later draws never write into the segment. That array needs at least four
                    // entries for the debug line.
                    laneSpeeds = (float[])tutorialSegment.segmentData.laneSpeeds.Clone();
                    // The flag goes with the segment to the level controller, which uses it to tag
                    // the items it spawns.
                    tutorialSegment.segmentData.isTutorial = true;
                    bucketInfo = string.Format("/");
                    levelInfo = string.Format("Level: {0}", tutorialSegment.segmentData.name);
                    repetitionInfo = "/";
                    laneSpeedInfo = string.Format("Speeds: {0}/{1}/{2}/{3}", laneSpeeds[0], laneSpeeds[1], laneSpeeds[2],
                        laneSpeeds[3]);
                    
                    Debug.Log("spawn tutorial: "+tutorialSegment.segmentData.name);

                    return tutorialSegment.segmentData;
                }
            }

            if (currentBucket == null)
            {
                // The rules are not sorted here, so the last matching entry wins: with rules {100,
                // bucket 2} then {500, bucket 4} and a high score of 300, rule 1 fails and bucket
                // 2 is used. With no match the match starts in bucket 0.
                bool canSkip = false;

                //iterate from end to ensure best ruleSetting applies
                for (int i = bucketSkipRules.Length - 1; i >= 0; i--)
                {
                    if (JuicyManager<PlayerManager>.Instance.PlayerStatsController.GetHighScore() >=
                        bucketSkipRules[i].scoreTreshold)
                    {
                        currentBucketId = bucketSkipRules[i].skipToBucket;
                        currentBucket = segmentBuckets[currentBucketId];
                        currentBucket.RandomizeStartingSegment();
                        canSkip = true;
                        break;
                    }
                }

                if (!canSkip)
                {
                    currentBucketId = 0;
                    currentBucket = segmentBuckets[currentBucketId];
                    currentBucket.RandomizeStartingSegment();
                }
            }
            else
            {
                // A bucket is left only once its repetitions reach exactly 0. After the last
                // bucket play steps back two, clamped at 0: with five buckets the order after
                // bucket 4 is 2, 3, 4, 2 and so on, and a single bucket repeats itself.
                if (currentBucket.repetitions == 0)
                {
                    if (currentBucketId < segmentBuckets.Count - 1)
                    {
                        currentBucketId++;
                        currentBucket = segmentBuckets[currentBucketId];
                        currentBucket.RandomizeStartingSegment();
                    }
                    else if(currentBucketId==segmentBuckets.Count-1)
                    {
                        currentBucketId = Mathf.Max(0, currentBucketId - 2);
                        currentBucket = segmentBuckets[currentBucketId];
                        currentBucket.RandomizeStartingSegment();
                    }
                }
            }

            bucketInfo = string.Format("Bucket: {0}/{1} ({2})", currentBucketId, segmentBuckets.Count - 1,
                currentBucket.bucketName);

            var bucketSegmentData = currentBucket.GetNextSegmentData(ref laneSpeeds);

            // Entries 0 to 3 are read here, so laneSpeeds needs at least four entries on this path
            // too.
            laneSpeedInfo = string.Format("Speeds: {0}/{1}/{2}/{3}", laneSpeeds[0], laneSpeeds[1], laneSpeeds[2],
                laneSpeeds[3]);

            return bucketSegmentData;
        }

        /// <summary>
        /// Buckets are matched by reference. The duplicate goes directly after the original, which
        /// shifts the ids of every later bucket and so changes what skip rules pointing past it
        /// select. An original that is not in the list only logs.
        /// </summary>
        public void InsertDuplicatedSegmentData(SegmentBucket original, SegmentBucket duplicate)
        {
            if (segmentBuckets.Contains(original))
            {
                segmentBuckets.Insert(segmentBuckets.IndexOf(original) + 1, duplicate);
            }
            else
            {
                Debug.Log("Invalid duplicate command");
            }
        }
        private void SetTestBucket(SegmentBucket bucketToTest)
        {
            testBucket = bucketToTest;
        }

        [Button("Reset test")]
        [PropertyOrder(-1)]
        private void ResetTesting()
        {
            // Clearing testBucket turns test mode off even while enableTestBucket stays set.
            testBucket = null;
        }
    }
}
