/*
 * Stores the conveyor belt controller of the power-up item when enabled, replacing any controller
 * kept from an earlier enable; speedMultiplier is a serialized setting that defaults to 1.
 */
using UnityEngine;

namespace NordeTix
{
    public class SlowdownPowerUpController : PowerUpController
    {
        [SerializeField]
        private float speedMultiplier = 1.0f;

        private ConveyorBeltController conveyorBeltController;

        private float originalMovementSpeed;

        public override void OnPowerUpEnabled(PowerUpItem powerUpItem)
        {
            conveyorBeltController = powerUpItem.ConveyorBeltController;
        }

        public override void OnPowerUpDisabled(PowerUpItem powerUpItem)
        {
            if (conveyorBeltController != null)
            {

            }
        }
    }
}
