/*
 * Enabling switches the player character to the Rainbow weapon and increments the level
 * controller's rainbow bomb trigger; disabling sets Paintball, not whatever weapon was active
 * before.
 */
using NordeTix.Logic;

namespace NordeTix
{
    public class RainbowWeaponPowerUpController : PowerUpController
    {
        public override void OnPowerUpEnabled(PowerUpItem powerUpItem)
        {
            JuicyManager<PlayerManager>.Instance.CharacterController.SetActiveWeapon(WeaponType.Rainbow);
            JuicyManager<PlayerManager>.Instance.CharacterController.LevelController.IncrementRainbowBombTrigger();
        }

        public override void OnPowerUpDisabled(PowerUpItem powerUpItem)
        {
            JuicyManager<PlayerManager>.Instance.CharacterController.SetActiveWeapon(WeaponType.Paintball);
        }
    }
}
