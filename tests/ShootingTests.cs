/*
 * Checks firing and hits by holding a touch, advancing the engine by fixed amounts of time, then
 * reading character and shot positions, hit points and match stats. Shots lists the projectiles
 * under the ProjectileGenerator, so counts cover shots still in flight. Character is looked up
 * through the PlayerManager singleton on every access, so it always follows the current match's
 * controller.
 */
using System.Collections.Generic;
using System.Linq;
using NordeTix.Logic;
using UnityEngine;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>Holding fires paint; a shot damages the one item it meets.</summary>
    public class ShootingTests : GameTest
    {
        private static JuicyCharacterController Character => JuicyManager<PlayerManager>.Instance.CharacterController;

        private static List<ProjectileController> Shots()
        {
            // GetComponentsInChildren skips inactive objects by default, so deactivated
            // projectiles aren't counted.
            return Find<ProjectileGenerator>().GetComponentsInChildren<ProjectileController>().ToList();
        }

        [Fact]
        public void HoldingMovesTheCharacterAndFiresAtTheSpeedTiersRate()
        {
            LevelController level = Play();
            Quiet(level);
            Hold(1);
            EngineHost.Run(1f);

            // After one second of holding, the character stands at x = -0.5 and three shots are in
            // flight. The gap between the two highest shots is compared with 0.36 × 6 = 2.16 to
            // one decimal place.
            Assert.Equal(-0.5f, Character.transform.position.x, 2);
            List<ProjectileController> shots = Shots();
            Assert.Equal(3, shots.Count);
            float[] heights = shots.Select(shot => shot.transform.position.y).OrderByDescending(y => y).ToArray();
            Assert.Equal(0.36f * 6f, heights[0] - heights[1], 1);

            // A press at x 0 sends the character to -1.5, and a press at x 1079 sends it to 1.5,
            // each within 0.1 s.
            Do("press 0 500");
            EngineHost.Run(0.1f);
            Assert.Equal(-1.5f, Character.transform.position.x, 2);
            Do("press 1079 500");
            EngineHost.Run(0.1f);
            Assert.Equal(1.5f, Character.transform.position.x, 2);
        }

        [Fact]
        public void ColoursCycleAndTheMuzzleFlashTakesTheShotsColour()
        {
            LevelController level = Play();
            Quiet(level);
            Hold(1);
            EngineHost.Run(0.1f);

            // The colour list is read from a private field by name. The first shot uses colors[1],
            // not colors[0], and the muzzle flash particles start in that same colour.
            Color[] colors = (Color[])EngineHost.Get(Find<ProjectileGenerator>(), "projectileSplashColors");
            Assert.Equal(colors[1], Shots().Single().SplashColor);
            ParticleSystem flash = Find<PaintballWeapon>().GetComponentInChildren<ParticleSystem>();
            Assert.Equal(colors[1], flash.main.startColor.color);
            Assert.True(flash.isPlaying);

            // After 0.4 s more, some shot carries colors[2], so the colour index moves on from
            // shot to shot.
            EngineHost.Run(0.4f);
            Assert.Contains(Shots(), shot => shot.SplashColor == colors[2]);
        }

        [Fact]
        public void BurstTierAddsSideShotsAndTheTutorialBurstComesOnceOnTheSecondShot()
        {
            LevelController level = Play();
            Quiet(level);
            Stats.PaintballWeaponBurstUpgradeLevel = 1;
            Character.SetActiveWeapon(WeaponType.Paintball);
            Hold(1);

            EngineHost.Run(0.5f);
            // Four shots by 0.5 s and the burst-tutorial flag set show that the tutorial burst
            // fired early in the hold.
            Assert.Equal(4, Shots().Count);
            Assert.True(Stats.IsTutorialBurstShotCompleted());

            EngineHost.Run(2.1f);
            // Grouping shots by height rounded to 0.1 units collects shots fired together. Exactly
            // one such row holds three shots, so the burst fired once in this window.
            Assert.Single(Shots().GroupBy(shot => Mathf.RoundToInt(shot.transform.position.y * 10)), shots => shots.Count() == 3);
        }

        [Fact]
        public void ShotDamagesOneToyWhichColoursInAndPaysOnDestruction()
        {
            LevelController level = Play();
            Quiet(level);
            // The heavy toy is placed on lane 1 at height 0, in the path of the held shots.
            ToyController heavy = (ToyController)level.PutItemOnLane(1, ConveyorBeltItemType.HeavyToy, 0f);
            bool coinPlayed = false;
            // The handler records whether the coin animation is playing when the toy is destroyed,
            // since by the final assert it may have stopped.
            JuicyManager<GameLogicEventManager>.Instance.OnToyDestroyed += toy => coinPlayed = Find<CoinRewardUiController>().GetComponent<Animation>().isPlaying;
            Hold(1);

            EngineHost.Run(0.5f);
            Assert.Equal(2f, heavy.CurrentHp);
            float edge = heavy.GetComponentInChildren<SpriteRenderer>().material.GetFloat("_Edge");
            // The shader's _Edge value moves with damage. With 2 hp left it is compared with y -
            // 0.5 + 1/3, to one decimal place.
            Assert.Equal(heavy.transform.position.y - 0.5f + 1f / 3f, edge, 1);

            // A second toy at the same height overlaps the heavy one. Their combined hp staying at
            // 2 after 0.3 s shows each shot hit only one of them.
            ToyController basic = (ToyController)level.PutItemOnLane(1, ConveyorBeltItemType.BasicToy, heavy.transform.position.y);
            EngineHost.Run(0.3f);
            Assert.Equal(2f, heavy.CurrentHp + basic.CurrentHp);

            EngineHost.Run(2f);
            // Destroying both toys gives a score of 6 and 4 coins, and leaves a single active belt
            // item.
            Assert.Equal(6, Stats.GetCurentMatchScore());
            Assert.Equal(4, Stats.GetCurrentMatchCoins());
            Assert.True(coinPlayed);
            Assert.False(basic.gameObject.activeSelf || heavy.gameObject.activeSelf);
            Assert.Single(level.GetActiveConveyorBeltItems());
        }

        [Fact]
        public void TutorialToyCompletesItsTutorialAndTheFirstBestScoreRaisesTheMomentOnce()
        {
            LevelController level = Play();
            Stats.IncrementPlayCount();
            int moments = 0;
            // The handler is added before any toy is placed, so every high-score event in the
            // match is counted.
            JuicyManager<GameUiEventManager>.Instance.OnHighScoreReached += () => moments++;
            Quiet(level);
            // The toy placed with the extra arguments true and 0 is the one whose completion puts
            // id 0 in the completed-tutorial list.
            level.PutItemOnLane(1, ConveyorBeltItemType.BasicToy, 1f, true, 0);
            level.PutItemOnLane(1, ConveyorBeltItemType.BasicToy, 2.5f);
            Hold(1);
            EngineHost.Run(1.5f);

            Assert.Equal(2, Stats.GetCurentMatchScore());
            Assert.Equal(new[] { 0 }, Stats.CompletedLevelTutorialIds);
            // Two toys scored but the moment fires once, so only the first new best raises it.
            Assert.Equal(1, moments);
        }
    }
}
