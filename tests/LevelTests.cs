/*
 * Checks how LevelData picks segments and lane speeds, and how LevelController places them on the
 * four belts. Draw calls GetSegmentData directly and skips the spawn timer, so one call equals one
 * pick. Most tests first mark tutorial 0 complete so that picks come from the buckets, and they
 * call Quiet so the controller's own spawns do not disturb the picks. Private fields such as
 * updateTimer and enableTestBucket are set through EngineHost to force a spawn or turn on the test
 * bucket.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>Segments from LevelData on the four belts.</summary>
    public class LevelTests : GameTest
    {
        private static SegmentData Draw(LevelController level, out float[] speeds)
        {
            // GetSegmentData fills the ref array with one speed per lane, so it must hold four
            // entries.
            speeds = new float[4];
            return level.LevelData.GetSegmentData(ref speeds);
        }

        private static List<ConveyorBeltItem> Items(LevelController level)
        {
            return level.GetActiveConveyorBeltItems();
        }

        [Fact]
        public void MatchOpensWithTheTutorialSegmentOnTheBelts()
        {
            LevelController level = Play();

            // The first spawn of a match is tutorial 0: two BasicToy items carrying tutorial id 0,
            // with every lane at 0.8.
            Assert.Contains("spawn tutorial: Tutorial: paint the toys", Printed);
            List<ConveyorBeltItem> items = Items(level);
            Assert.Equal(2, items.Count);
            Assert.All(items, item => Assert.True(item.isTutorial && item.tutorialId == 0 && item.ConveyorBeltItemType == ConveyorBeltItemType.BasicToy));
            Assert.All(level.GetConveyorBeltControllers(), lane => Assert.Equal(0.8f, lane.MovementSpeed));

            // Items move down at lane speed: after one second y has dropped by 0.8, compared to
            // one decimal place.
            float height = items[0].transform.position.y;
            EngineHost.Run(1f);
            Assert.Equal(height - 0.8f, items[0].transform.position.y, 1);

            EngineHost.Run(3f);
            // A quarter second after OnReset the lanes are still at 0.8.
            level.OnReset();
            EngineHost.Run(0.25f);
            Assert.All(level.GetConveyorBeltControllers(), lane => Assert.Equal(0.8f, lane.MovementSpeed));
        }

        [Fact]
        public void BucketsRunTheirRepetitionsThenStepBackTwoFromTheLast()
        {
            LevelController level = Play();
            Stats.CompleteLevelTutorial(0);
            Quiet(level);

            List<int> buckets = new List<int>();
            for (int i = 0; i < 20; i++)
            {
                Draw(level, out _);
                buckets.Add(level.LevelData.GetCurrentBucketId());
            }

            // The expected order is 3 picks from bucket 0, 6 from bucket 1 and 8 from bucket 2,
            // which makes 17. The next 3 are from bucket 0, two steps back from the last bucket (2
            // − 2 = 0), for 20 picks in all.
            int[] expected = Enumerable.Repeat(0, 3).Concat(Enumerable.Repeat(1, 6)).Concat(Enumerable.Repeat(2, 8)).Concat(Enumerable.Repeat(0, 3)).ToArray();
            Assert.Equal(expected, buckets);
        }

        [Fact]
        public void SkipRuleStartsAtItsBucketOnceTheHighScoreReachesIt()
        {
            LevelController level = Play();
            // With a high score of 150 and both tutorials done, the first pick already comes from
            // bucket 1.
            JuicyManagerData().HighScore = 150;
            Stats.CompleteLevelTutorial(0);
            Stats.CompleteLevelTutorial(1);
            Quiet(level);

            Draw(level, out _);
            Assert.Equal(1, level.LevelData.GetCurrentBucketId());
        }

        [Fact]
        public void TutorialsComeOnceAMatchUntilCompletedAndOnlyAboveTheirScore()
        {
            LevelController level = Play();
            Quiet(level);

            // At high score 0 only tutorial 0 appears, once, and the next pick is a normal
            // segment. At 30 the rainbow-bomb tutorial also qualifies. After tutorial 0 is
            // completed, that tutorial is skipped.
            Assert.Equal("Tutorial: paint the toys", Draw(level, out float[] speeds).name);
            Assert.Equal(new[] { 0.8f, 0.8f, 0.8f, 0.8f }, speeds);
            Assert.DoesNotContain("Tutorial", Draw(level, out _).name);

            JuicyManagerData().HighScore = 30;
            Quiet(level);
            Assert.Equal("Tutorial: paint the toys", Draw(level, out _).name);
            Assert.Equal("Tutorial: rainbow bomb", Draw(level, out _).name);

            Stats.CompleteLevelTutorial(0);
            Quiet(level);
            Assert.Equal("Tutorial: rainbow bomb", Draw(level, out _).name);
        }

        [Fact]
        public void ChancesReachEverySegmentListAndAFullChanceOnlyItsOwn()
        {
            LevelController level = Play();
            Stats.CompleteLevelTutorial(0);
            // Seed 3 makes the 200 picks repeatable. Bucket 0 yields only the two basic segments,
            // while the other buckets together reach all nine names.
            Random.InitState(3);
            Quiet(level);

            HashSet<string> warmUp = new HashSet<string>();
            HashSet<string> mixed = new HashSet<string>();
            for (int i = 0; i < 200; i++)
            {
                string name = Draw(level, out _).name;
                (level.LevelData.GetCurrentBucketId() == 0 ? warmUp : mixed).Add(name);
            }

            Assert.Subset(new HashSet<string> { "Basic pair", "Basic row" }, warmUp);
            Assert.Superset(new HashSet<string> { "Basic pair", "Basic row", "Lane changer", "Heavy", "Hiding", "Shooting", "Splitter", "Bomb", "Rainbow gun" }, mixed);
        }

        [Fact]
        public void TestBucketIsDrawnWhenEnabledAndResetTestClearsIt()
        {
            LevelController level = Play();
            // With the test bucket on, the pick is "Bomb" with lane 0 at speed 1, and the debug
            // text names the bucket. The ResetTesting button clears the testBucket field.
            EngineHost.Set(level.LevelData, "enableTestBucket", true);

            Assert.Equal("Bomb", Draw(level, out float[] speeds).name);
            Assert.Equal(1f, speeds[0]);
            Assert.Contains("Bucket: Test", level.LevelData.GetLevelDebugText());

            Example.Build.Press(level.LevelData, "ResetTesting");
            Assert.Null(EngineHost.Get(level.LevelData, "testBucket"));
        }

        [Fact]
        public void LaneSpeedFollowsTheBucketCurveOverMatchTime()
        {
            LevelController level = Play();
            Stats.CompleteLevelTutorial(0);
            Quiet(level);
            EngineHost.Run(30f);

            Draw(level, out float[] speeds);
            // The curve runs linearly from 0.9 at 0 s to 1.2 at 60 s. At about 30 s of match time
            // this gives 0.9 + 0.3 × 30 / 60 = 1.05 for every lane, checked to three decimals.
            float expected = AnimationCurve.Linear(0, 0.9f, 60, 1.2f).Evaluate(level.GetMatchDuration());
            Assert.All(speeds, speed => Assert.Equal(expected, speed, 3));
        }

        [Fact]
        public void SegmentIsMirroredAboutHalfTheTime()
        {
            LevelController level = Play();
            EngineHost.Set(level.LevelData, "enableTestBucket", true);
            int[] lanes = new int[4];
            for (int i = 0; i < 40; i++)
            {
                // Each round clears the belts and zeroes updateTimer, so a single
                // UpdateLevelController call spawns one test-bucket segment, and the lane of its
                // rainbow bomb is counted.
                level.OnReset();
                EngineHost.Set(level, "updateTimer", 0f);
                level.UpdateLevelController();
                ConveyorBeltItem bomb = Items(level).SingleOrDefault(item => item.ConveyorBeltItemType == ConveyorBeltItemType.RainbowBomb);
                if (bomb != null)
                {
                    lanes[bomb.ConveyorBeltController.LaneId]++;
                }
            }

            // At least 30 of 40 rounds place the bomb on lane 1 or 2 and none on 0 or 3. A lane-1
            // count between 8 and 32 shows that the layout is mirrored about half the time.
            Assert.InRange(lanes[1] + lanes[2], 30, 40);
            Assert.Equal(0, lanes[0] + lanes[3]);
            Assert.InRange(lanes[1], 8, 32);
        }

        [Fact]
        public void BlockedCellSpawnsAnywayWithoutTheTutorialFlag()
        {
            LevelController level = Play();
            level.OnReset();
            foreach (int lane in new[] { 0, 3 })
            {
                // Blockers on lanes 0 and 3 at y 5.1 get colliders three units tall so that they
                // cover the spawn cells there.
                ConveyorBeltItem blocker = level.PutItemOnLane(lane, ConveyorBeltItemType.BasicToy, 5.1f);
                EngineHost.Set(blocker, "itemCollider2DSize", new Vector2(0.9f, 3f));
            }

            EngineHost.Set(level, "updateTimer", 0f);
            level.UpdateLevelController();

            // Both items still spawn above y 6, only one of them keeps the tutorial flag, and
            // "can't deploy" is printed.
            List<ConveyorBeltItem> spawned = Items(level).Where(item => item.transform.position.y > 6f).ToList();
            Assert.Equal(2, spawned.Count);
            Assert.Single(spawned, item => item.isTutorial);
            Assert.Contains("can't deploy", Printed);
        }

        private static GameData JuicyManagerData()
        {
            // The high score read by the bucket and tutorial rules lives on this GameData, so
            // tests write it here directly.
            return Logic.JuicyManager<GameDataManager>.Instance.GameData;
        }
    }
}
