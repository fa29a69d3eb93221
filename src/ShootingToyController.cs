/*
 * A toy that fires on a cooldown. After spawning it waits StartShootingOffset, then plays the spit
 * sound and the Shoot trigger and restarts the cooldown. The projectile itself is spawned on the
 * lane at boneSpawnPosition only when SpawnProjectileFromAnimation is called. Its projectile speed
 * and freeze time are read by the projectiles.
 */
using NordeTix.Audio;
using NordeTix.Logic;
using UnityEngine;

namespace NordeTix
{
    public class ShootingToyController : ToyController
    {
        [Header("ShootingToyController")]
        [SerializeField]
        private Transform boneSpawnPosition;

        [SerializeField]
        private float shootingCooldown;

        [SerializeField]
        private float StartShootingOffset;

        [SerializeField]
        private float projectileSpeed;

        [SerializeField]
        private float freezeTime;

        private float timeToShoot;

        public float ProjectileSpeed => projectileSpeed;

        public float FreezeTime => freezeTime;

        public override void OnSpawn()
        {
            base.OnSpawn();
            timeToShoot = StartShootingOffset;
        }

        public override void OnUpdate(float movementSpeed, float laneEndPositionY)
        {
            base.OnUpdate(movementSpeed, laneEndPositionY);
            if (timeToShoot <= 0)
            {
                // Above Y 5 it returns before the countdown, so the timer stays due and the toy
                // shoots on the first update at or below 5.
                if (transform.position.y > 5f) return;
                timeToShoot = shootingCooldown;
                JuicyManager<AudioManager>.Instance.AudioObjects.DynoSpit.Play();
                animator.SetTrigger("Shoot");
            }
            timeToShoot -= Time.fixedDeltaTime;
        }

        public void SpawnProjectileFromAnimation()
        {
            conveyorBeltController.SpawnTankProjectile(boneSpawnPosition.position);
        }
    }
}
