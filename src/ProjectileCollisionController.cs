/*
 * Routes a projectile's trigger contacts to conveyor belt items. The collider is mapped to an item
 * through CollisionMapManager, and the first item that does not ignore collisions takes the
 * projectile's damage and damage source, after the projectile's own OnHit. The paintball collision
 * event then fires if it has listeners.
 */
using NordeTix.Audio;
using NordeTix.Logic;
using UnityEngine;

namespace NordeTix
{
    public class ProjectileCollisionController : MonoBehaviour
    {
        private ProjectileController projectileController;

        /// <summary>
        /// Set after the first hit, so one projectile damages at most one item until OnReset clears
        /// it.
        /// </summary>
        private bool used;

        public void SetProjectileController(ProjectileController projectileController)
        {
            this.projectileController = projectileController;
        }

        public void OnReset()
        {
            used = false;
        }

        private void OnTriggerEnter2D(Collider2D collider)
        {
            ConveyorBeltItem conveyorBeltItem = JuicyManager<CollisionMapManager>.Instance.GetObjectByCollider<ConveyorBeltItem>(collider);
            if (used || conveyorBeltItem == null) return;
            if (conveyorBeltItem.IgnoreCollisions) return;
            projectileController.OnHit(conveyorBeltItem);
            conveyorBeltItem.OnHit(projectileController.Damage, projectileController.DamageSourceType);
            used = true;
            if (JuicyManager<GameLogicEventManager>.Instance.OnPaintballProjectileToyCollision != null)
            {
                JuicyManager<GameLogicEventManager>.Instance.OnPaintballProjectileToyCollision(projectileController, conveyorBeltItem);
            }
        }
    }
}
