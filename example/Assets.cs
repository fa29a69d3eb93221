/*
 * Builds the project's data assets in code: the upgrade and toy unlock tables, blank toy
 * collection pictures, silent sounds, and the level with its segment buckets, tutorials and skip
 * rule. Each asset is a ScriptableObject made by Build.Asset, and its serialized fields are filled
 * from alternating name and value arguments, so a misspelled field name only shows up when Set
 * runs. Segment turns short text grids into belt layouts. Bucket gives every bucket its own fresh
 * copies of the same small segment set, and Level ties the buckets, tutorials and icons together.
 */
using System.Collections.Generic;
using NordeTix.Audio;
using UnityEngine;
using static NordeTix.Example.Build;

namespace NordeTix.Example
{
    /// <summary>
    /// The project's data assets: upgrade tables and toy unlock rules, toy pictures, sounds, and the
    /// level with its buckets and segments.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// The six toy types that get collection pictures in ToyImages; toyUnlockRules in
        /// UpgradeData lists the same six, in the same order.
        /// </summary>
        public static readonly ConveyorBeltItemType[] ShelfToys =
        {
            ConveyorBeltItemType.BasicToy, ConveyorBeltItemType.HeavyToy, ConveyorBeltItemType.HidingToy,
            ConveyorBeltItemType.LaneChangerToy, ConveyorBeltItemType.ShootingToy, ConveyorBeltItemType.SplitterBigToy,
        };

        private static PlayerUpgradeData UpgradeData()
        {
            // Both upgrade tables have four entries, and each table's first entry starts with 0;
            // the three tables are passed in order as name and value pairs.
            return Asset<PlayerUpgradeData>("PlayerUpgradeData",
                "paintballWeaponSpeedUpgrades", new[]
                {
                    new PaintballWeaponSpeedUpgradeItem(0, 0.35f, 6f),
                    new PaintballWeaponSpeedUpgradeItem(20, 0.28f, 7f),
                    new PaintballWeaponSpeedUpgradeItem(60, 0.22f, 8f),
                    new PaintballWeaponSpeedUpgradeItem(1500, 0.16f, 9f),
                },
                "paintballWeaponBurstUpgrades", new[]
                {
                    new PaintballWeaponBurstUpgradeItem(0, -1),
                    new PaintballWeaponBurstUpgradeItem(30, 6),
                    new PaintballWeaponBurstUpgradeItem(90, 4),
                    new PaintballWeaponBurstUpgradeItem(2000, 3),
                },
                "toyUnlockRules", new[]
                {
                    Unlock(ConveyorBeltItemType.BasicToy, 20, 120),
                    Unlock(ConveyorBeltItemType.HeavyToy, 40, 200),
                    Unlock(ConveyorBeltItemType.HidingToy, 60, -1),
                    Unlock(ConveyorBeltItemType.LaneChangerToy, 80, 300),
                    Unlock(ConveyorBeltItemType.ShootingToy, 100, 400),
                    Unlock(ConveyorBeltItemType.SplitterBigToy, 150, 500),
                });
        }

        /// <summary>Level 0 is owned from the start; a negative score marks an excluded level.</summary>
        private static ToyUnlockRule Unlock(ConveyorBeltItemType type, params int[] scores)
        {
            // Trace: Unlock(BasicToy, 20, 120) builds three thresholds: 0 excluded, then 20 and
            // 120 not excluded. Unlock(HidingToy, 60, -1) gives 0 excluded, 60 not excluded and 1
            // excluded.
            ToyUnlockRule rule = new ToyUnlockRule { itemTypeToUnlock = type };
            // The array has one slot more than the scores passed, because slot 0 is always filled
            // here and not by the caller.
            rule.scoreTreshold = new ToyUnlockScoreThreshold[scores.Length + 1];
            // Slot 0 is fixed at threshold 0 with exclude set to true in every rule, whatever
            // scores are passed.
            rule.scoreTreshold[0] = new ToyUnlockScoreThreshold { scoreThreshold = 0, exclude = true };
            for (int i = 0; i < scores.Length; i++)
            {
                // Slot i + 1 takes scores[i]. The sign only chooses exclude, so -1 and 1 both end
                // up as threshold 1.
                rule.scoreTreshold[i + 1] = new ToyUnlockScoreThreshold { scoreThreshold = System.Math.Abs(scores[i]), exclude = scores[i] < 0 };
            }

            return rule;
        }

        private static ToyCollectionImageData ToyImages()
        {
            // Keyed by the six ShelfToys types; any other type has no entry.
            Dictionary<ConveyorBeltItemType, List<ToyCollectionImageItem>> images = new Dictionary<ConveyorBeltItemType, List<ToyCollectionImageItem>>();
            foreach (ConveyorBeltItemType type in ShelfToys)
            {
                images[type] = new List<ToyCollectionImageItem>();
                // Three items per toy, the same count as the thresholds each Unlock call above
                // builds from two scores. Every sprite is a new blank, so no two items share a
                // sprite object.
                for (int i = 0; i < 3; i++)
                {
                    images[type].Add(new ToyCollectionImageItem { lockedSprite = Blank(), unlockedSprite = Blank() });
                }
            }

            // The whole dictionary goes in as the toyCollection field.
            return Asset<ToyCollectionImageData>("ToyCollectionImageData", "toyCollection", images);
        }

        private static AudioObject Sound(string name, float length)
        {
            // Creates a silent mono clip at 44100 Hz whose sample count is length times 44100,
            // truncated, so a length of 0.25 gives 11025 samples. pitchRange spans 0.9 to 1.1.
            return Asset<AudioObject>(name, "audioClips", new[] { AudioClip.Create(name, (int)(44100 * length), 1, 44100, false) }, "pitchRange", new Vector2(0.9f, 1.1f));
        }

        /// <summary>
        /// A grid of cells, top row first: '.' empty, B basic, H heavy, I hiding, L lane changer,
        /// S shooting, P splitter, X rainbow bomb, R rainbow weapon.
        /// </summary>
        private static SegmentData Segment(string name, params string[] rows)
        {
            // segmentHeight is the row count, and each of the four lanes gets speed 0.8.
            SegmentData segment = Asset<SegmentData>(name, "segmentHeight", rows.Length, "laneSpeeds", new[] { 0.8f, 0.8f, 0.8f, 0.8f });
            // The grid is indexed [lane, row], the reverse of the text layout, where each string
            // is a row and each character a lane.
            segment.data = new ConveyorBeltItemType[4, rows.Length];
            for (int row = 0; row < rows.Length; row++)
            {
                for (int lane = 0; lane < 4; lane++)
                {
                    // Only the first four characters of a row are read, so a shorter row throws
                    // IndexOutOfRangeException. Any character not listed, '.' included, becomes
                    // Dummy: "..H." puts HeavyToy in lane 2 and Dummy in lanes 0, 1 and 3.
                    segment.data[lane, row] = rows[row][lane] switch
                    {
                        'B' => ConveyorBeltItemType.BasicToy,
                        'H' => ConveyorBeltItemType.HeavyToy,
                        'I' => ConveyorBeltItemType.HidingToy,
                        'L' => ConveyorBeltItemType.LaneChangerToy,
                        'S' => ConveyorBeltItemType.ShootingToy,
                        'P' => ConveyorBeltItemType.SplitterBigToy,
                        'X' => ConveyorBeltItemType.RainbowBomb,
                        'R' => ConveyorBeltItemType.RainbowWeapon,
                        _ => ConveyorBeltItemType.Dummy,
                    };
                }
            }

            return segment;
        }

        /// <summary>Chances, in the order basic, lane changer, heavy, hiding, shooting, splitting, bomb, rainbow gun.</summary>
        private static LevelData.SegmentBucket Bucket(string name, int repetitions, AnimationCurve speeds, params int[] chances)
        {
            // Every call builds new SegmentData assets, so the buckets in Level never share a
            // segment object, though their grids are the same.
            LevelData.SegmentBucket bucket = new LevelData.SegmentBucket
            {
                bucketName = name,
                numberOfLevelRepetitions = repetitions,
                lanesSpeedsOverMatchTimeAc = speeds,
                basicToySegments = new List<SegmentData> { Segment("Basic pair", "B..B"), Segment("Basic row", ".BB.", "....", "B..B") },
                laneChangerToySegments = new List<SegmentData> { Segment("Lane changer", ".L..", "...B") },
                heavyToySegments = new List<SegmentData> { Segment("Heavy", "..H.", "B...") },
                hidingToySegments = new List<SegmentData> { Segment("Hiding", "I..I") },
                shootingToySegments = new List<SegmentData> { Segment("Shooting", ".S..") },
                splittingToySegments = new List<SegmentData> { Segment("Splitter", "..P.") },
                bombPowerupSegments = new List<SegmentData> { Segment("Bomb", "B.X.", ".BB.") },
                rainbowGunPowerupSegments = new List<SegmentData> { Segment("Rainbow gun", "R...", "..BB") },
            };
            // The names follow the order of the chances parameters. chances needs at least eight
            // values, or chances[i] throws.
            string[] fields = { "chanceBasicToy", "chancelaneChangerToy", "chanceHeavyToy", "chanceHidingToy", "chanceShootingToy", "chanceSplittingToy", "chanceBombPowerup", "chanceRainbowGun" };
            for (int i = 0; i < fields.Length; i++)
            {
                // In the buckets that Level builds, the eight chances add up to 100. For example,
                // Mixed is 30+10+15+10+10+10+10+5.
                Set(bucket, fields[i], chances[i]);
            }

            return bucket;
        }

        private static LevelData Level()
        {
            // One 16×16 icon for each enum value except Dummy, named after the value, so BasicToy
            // gets "BasicToyIcon".
            Dictionary<ConveyorBeltItemType, Texture> textures = new Dictionary<ConveyorBeltItemType, Texture>();
            foreach (ConveyorBeltItemType type in System.Enum.GetValues(typeof(ConveyorBeltItemType)))
            {
                if (type != ConveyorBeltItemType.Dummy)
                {
                    textures[type] = new Texture2D(16, 16) { name = type + "Icon" };
                }
            }

            // The tutorial segments are built apart from the buckets and paired below with score
            // thresholds 0 and 30.
            SegmentData firstTutorial = Segment("Tutorial: paint the toys", "B...", "...B");
            SegmentData bombTutorial = Segment("Tutorial: rainbow bomb", ".X..", "B.BB");
            // The speed curves rise linearly: Warm up goes from 0.9 at 0 to 1.2 at 60, which gives
            // 1.05 at 30. The skip rule at 150 points to index 1 of segmentBuckets, which is
            // "Mixed". Warm up puts all its chance on basic toys, and the test bucket, with
            // constant speed 1, puts all of it on the bomb power-up.
            return Asset<LevelData>("LevelData",
                "toyTypeToTextureMap", textures,
                "segmentBuckets", new List<LevelData.SegmentBucket>
                {
                    Bucket("Warm up", 3, AnimationCurve.Linear(0, 0.9f, 60, 1.2f), 100, 0, 0, 0, 0, 0, 0, 0),
                    Bucket("Mixed", 6, AnimationCurve.Linear(0, 1.0f, 90, 1.6f), 30, 10, 15, 10, 10, 10, 10, 5),
                    Bucket("Busy", 8, AnimationCurve.Linear(0, 1.2f, 120, 2.2f), 20, 15, 15, 10, 15, 10, 10, 5),
                },
                "tutorialSegments", new[]
                {
                    new LevelData.TutorialSegment { segmentData = firstTutorial, scoreTreshold = 0 },
                    new LevelData.TutorialSegment { segmentData = bombTutorial, scoreTreshold = 30 },
                },
                "bucketSkipRules", new[] { new LevelData.BucketSkipRule { scoreTreshold = 150, skipToBucket = 1 } },
                "watchVideoScoreTarget", 10,
                "testBucket", Bucket("Test", 1, AnimationCurve.Constant(0, 1, 1f), 0, 0, 0, 0, 0, 0, 100, 0));
        }
    }
}
