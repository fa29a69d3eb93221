/*
 * Moves a shooting toy's projectile down its lane and hands it back to the lane's
 * ConveyorBeltController through RecycleTankProjectile. That happens once it is 3 units below the
 * lane end, or when its trigger fires above colliderDisableLimitY, which first freezes the player
 * character for the toy's FreezeTime. SetConveyorBeltController must run before either path.
 */
using NordeTix.Logic;
using UnityEngine;

namespace NordeTix
{
    public class EnemyProjectileController : MonoBehaviour
    {
        [SerializeField]
        private float colliderDisableLimitY = -3.5f;

        [SerializeField]
        private ShootingToyController shootingToyController;

        private ConveyorBeltController conveyorBeltController;

        public void UpdateEnemyProjectileController(float movementSpeed, float laneEndPositionY)
        {
            // The speed is the lane speed plus the toy's projectile speed, so with 2 and 3 the
            // projectile falls 5 units per second.
            transform.position += Vector3.down * Time.deltaTime * (movementSpeed + shootingToyController.ProjectileSpeed);
            if (transform.position.y <= laneEndPositionY - 3f)
            {
                conveyorBeltController.RecycleTankProjectile(this);
            }
        }

        public void SetConveyorBeltController(ConveyorBeltController conveyorBeltController)
        {
            this.conveyorBeltController = conveyorBeltController;
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (transform.position.y <= colliderDisableLimitY) return;

            JuicyManager<PlayerManager>.Instance.CharacterController.FreezeCharacter(shootingToyController.FreezeTime);
            conveyorBeltController.RecycleTankProjectile(this);
        }
    }
}
