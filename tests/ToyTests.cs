/*
 * Places single toys and power-ups on belt lanes by hand, advances time, and checks each one's
 * special behaviour: hiding, lane changing, enemy fire, splitting, the rainbow bomb and the
 * rainbow weapon. Quiet runs after Play and again between scenarios within one test, before items
 * are placed. Lane indexes start at 0, and LaneX and LaneScreenX give a lane's world and screen x.
 */
using System.Linq;
using NordeTix.Logic;
using UnityEngine;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>The toys' own behaviours and the power-ups.</summary>
    public class ToyTests : GameTest
    {
        private static JuicyCharacterController Character => JuicyManager<PlayerManager>.Instance.CharacterController;

        [Fact]
        public void HidingToyTakesHitsOnlyWhileOpen()
        {
            LevelController level = Play();
            Quiet(level);
            ToyController hiding = (ToyController)level.PutItemOnLane(1, ConveyorBeltItemType.HidingToy, 1f);
            Hold(1);

            // At 1.1 s the hiding toy is closed, with its collider off and its 1 hp intact. By 1.7
            // s it has opened and been destroyed.
            EngineHost.Run(1.1f);
            Assert.False(hiding.Collider2D.enabled);
            Assert.Equal(1f, hiding.CurrentHp);

            EngineHost.Run(0.6f);
            Assert.False(hiding.IsAlive);
        }

        [Fact]
        public void LaneChangerJumpsToAFreeNeighbour()
        {
            LevelController level = Play();
            Quiet(level);
            ConveyorBeltItem changer = level.PutItemOnLane(1, ConveyorBeltItemType.LaneChangerToy, 4f);
            // A toy on lane 0 at the same height blocks that neighbour, which leaves lane 2 as the
            // only free side.
            level.PutItemOnLane(0, ConveyorBeltItemType.BasicToy, 4f);

            EngineHost.Run(1.6f);
            // During the jump a Dummy item sits on lane 2, holding the target place.
            Assert.Contains(level.GetActiveConveyorBeltItems(), item => item.ConveyorBeltItemType == ConveyorBeltItemType.Dummy && item.ConveyorBeltController.LaneId == 2);
            EngineHost.Run(0.5f);

            Assert.Equal(2, changer.ConveyorBeltController.LaneId);
            Assert.Equal(Example.Scenes.LaneX[2], changer.transform.position.x, 2);
            // Only Dummies below y 50 are checked, so one moved further up doesn't count as left
            // behind.
            Assert.DoesNotContain(level.GetActiveConveyorBeltItems(), item => item.ConveyorBeltItemType == ConveyorBeltItemType.Dummy && item.transform.position.y < 50f);
        }

        [Fact]
        public void ShootingToysShotFreezesThePlayerForItsFreezeTime()
        {
            LevelController level = Play();
            Quiet(level);
            // The belt is stopped so the shooting toy stays at 4.5, and the press at screen height
            // 1900 keeps the player on lane 1.
            level.GetConveyorBeltControllers()[1].MovementSpeed = 0f;
            level.PutItemOnLane(1, ConveyorBeltItemType.ShootingToy, 4.5f);
            Do("press " + LaneScreenX[1] + " 1900");

            EngineHost.Run(0.7f);
            Assert.NotNull(Find<EnemyProjectileController>());
            // By 5.6 s the enemy shot has hit and gone and the trigger is off. About 1.1 s later
            // firing resumes, which bounds the freeze time.
            EngineHost.Run(4.9f);
            Assert.False(Find<PaintballWeapon>().GetIsTriggerActive());
            Assert.Null(Find<EnemyProjectileController>());

            EngineHost.Run(1.1f);
            Assert.True(Find<PaintballWeapon>().GetIsTriggerActive());
        }

        [Fact]
        public void SplitterLaunchesOneSmallToyToANeighbourWithRoomElseItsOwnBelt()
        {
            LevelController level = Play();
            Quiet(level);
            // Lane 2 holds a toy near the splitter's height, so the small toy goes to the free
            // neighbour, lane 0.
            ToyController splitter = (ToyController)level.PutItemOnLane(1, ConveyorBeltItemType.SplitterBigToy, 2f);
            level.PutItemOnLane(2, ConveyorBeltItemType.BasicToy, 1.5f);
            splitter.OnHit(2f, DamageSourceType.Paintball);
            EngineHost.Run(0.6f);
            Assert.Equal(0, level.GetActiveConveyorBeltItems().Single(item => item.ConveyorBeltItemType == ConveyorBeltItemType.SplitterSmallToy).ConveyorBeltController.LaneId);

            Quiet(level);
            // From lane 0 the only neighbour, lane 1, is taken, so the small toy lands on the
            // splitter's own lane 0.
            splitter = (ToyController)level.PutItemOnLane(0, ConveyorBeltItemType.SplitterBigToy, 2f);
            level.PutItemOnLane(1, ConveyorBeltItemType.BasicToy, 1.5f);
            splitter.OnHit(2f, DamageSourceType.Paintball);
            EngineHost.Run(0.6f);
            Assert.Equal(0, level.GetActiveConveyorBeltItems().Single(item => item.ConveyorBeltItemType == ConveyorBeltItemType.SplitterSmallToy).ConveyorBeltController.LaneId);

            Quiet(level);
            splitter = (ToyController)level.PutItemOnLane(1, ConveyorBeltItemType.SplitterBigToy, 2f);
            // A kill by the rainbow bomb power-up doesn't split off a small toy at all.
            splitter.OnHit(3f, DamageSourceType.RainbowBombPowerUp);
            EngineHost.Run(0.6f);
            Assert.DoesNotContain(level.GetActiveConveyorBeltItems(), item => item.ConveyorBeltItemType == ConveyorBeltItemType.SplitterSmallToy);
        }

        [Fact]
        public void RainbowBombHitsEveryItemInItsBlastAndShakesTheCamera()
        {
            LevelController level = Play();
            Quiet(level);
            level.PutItemOnLane(1, ConveyorBeltItemType.RainbowBomb, 2f);
            // The heavy toy half a unit away on the next lane is inside the blast. The basic toy
            // two lanes away at 4.5 is outside it.
            ToyController near = (ToyController)level.PutItemOnLane(2, ConveyorBeltItemType.HeavyToy, 2.5f);
            ToyController far = (ToyController)level.PutItemOnLane(3, ConveyorBeltItemType.BasicToy, 4.5f);
            Camera camera = States.GetCurrentLogicController<MainLogicController>().logicCamera;
            Vector3 rest = camera.transform.position;
            Hold(1);

            EngineHost.Run(1.2f);
            Do("release");
            Assert.Equal(1, level.NumberOfRainbowBombTriggers);
            Assert.False(near.IsAlive);
            Assert.True(far.IsAlive);
            Assert.NotEqual(rest, camera.transform.position);

            // The shake is temporary, and the camera returns exactly to its rest position within
            // 0.5 s.
            EngineHost.Run(0.5f);
            Assert.Equal(rest, camera.transform.position);
        }

        [Fact]
        public void RainbowWeaponFiresRapidlyForItsDurationAndARepeatPickupRestartsTheTimer()
        {
            LevelController level = Play();
            Quiet(level);
            PowerUpItem rainbow = (PowerUpItem)level.PutItemOnLane(1, ConveyorBeltItemType.RainbowWeapon, 2f);
            Hold(1);
            EngineHost.Run(1f);

            RainbowWeapon weapon = Find<RainbowWeapon>();
            Assert.True(weapon.GetIsTriggerActive());
            // Holding into the rainbow item picks it up. One second later between 3 and 4 s
            // remain.
            Assert.True(Character.CharacterPowerUpController.IsPowerUpActive(PowerUpType.RainbowWeapon, out float remaining));
            Assert.InRange(remaining, 3f, 4f);

            EngineHost.Run(2f);
            // Activating again with time left resets the remaining time to 4 s instead of adding
            // to it.
            rainbow.ActivatePowerUp();
            Character.CharacterPowerUpController.IsPowerUpActive(PowerUpType.RainbowWeapon, out remaining);
            Assert.Equal(4f, remaining, 1);

            // After 4.2 s the power-up has ended, the rainbow weapon stops and the paintball
            // weapon fires again. The pattern match also fails if no PaintballWeapon is found.
            EngineHost.Run(4.2f);
            Assert.False(Character.CharacterPowerUpController.IsPowerUpActive(PowerUpType.RainbowWeapon));
            Assert.False(weapon.GetIsTriggerActive());
            Assert.True(Find<PaintballWeapon>() is PaintballWeapon paint && paint.GetIsTriggerActive());
        }

        [Fact]
        public void MatchResetDropsActivePowerUps()
        {
            LevelController level = Play();
            Quiet(level);
            PowerUpItem rainbow = (PowerUpItem)level.PutItemOnLane(1, ConveyorBeltItemType.RainbowWeapon, 2f);
            rainbow.ActivatePowerUp();
            Assert.True(Character.CharacterPowerUpController.IsPowerUpActive(PowerUpType.RainbowWeapon));

            // Leaving the match for HOME clears the active rainbow weapon.
            States.SwitchGameState(GameStateId.HOME);
            Assert.False(Character.CharacterPowerUpController.IsPowerUpActive(PowerUpType.RainbowWeapon));
        }
    }
}
