/*
 * Fires paintball projectiles at a fixed rate while the trigger is held, with a periodic three-way
 * burst. OnAttached reads the interval, speed and burst frequency from the player's upgrades.
 * OnFixedUpdate advances the generator, shoots through TryShootProjectile while the trigger is
 * active, and re-arms once the interval timer reaches projectileInterval. ShootProjectile counts
 * its shots and adds two angled side shots when the count reaches the burst frequency. The
 * generator created in Awake is used by every other method.
 */
using UnityEngine;
using NordeTix.Audio;
using NordeTix.Logic;

namespace NordeTix
{
    public class PaintballWeapon : Weapon
    {
        [SerializeField] ProjectileGenerator projectileGeneratorPrefab;

        [Header("VFX")]
        [SerializeField] ParticleSystem muzzleFlashPS;

        protected ProjectileGenerator projectileGeneratorInstance;
        float projectileIntervalTimer;
        bool canShootProjectile = true;
        int numShotProjectiles;
        int projectileBurstFrequency;

        [SerializeField]
        protected float projectileInterval = 0.25f;
        [SerializeField]
        protected float projectileSpeed = 5f;

        [Header("Burst settings")]
        [SerializeField] float burstFireDisplacementX = 0.1f;
        [SerializeField] float burstFireAngle = 3f;

        #region Inherited Methods

        public override void OnAttached()
        {
            base.OnAttached();

            // Upgrade values overwrite the serialized defaults each time the weapon is attached.
            projectileInterval = JuicyManager<PlayerManager>.Instance.PlayerUpgradeController.GetPaintballWeaponSpeedUpgradeItem().interval;
            projectileSpeed = JuicyManager<PlayerManager>.Instance.PlayerUpgradeController.GetPaintballWeaponSpeedUpgradeItem().speed;
            projectileBurstFrequency = JuicyManager<PlayerManager>.Instance.PlayerUpgradeController.GetPaintballWeaponBurstUpgradeItem().value;
        }

        public override void OnFixedUpdate()
        {
            // The generator is advanced even while detached, so projectiles already in flight keep
            // moving.
            projectileGeneratorInstance.OnFixedUpdate();

            if (!isAttached)
            {
                return;
            }

            if (isTriggerActive)
            {
                TryShootProjectile();
            }

            // The timer grows once per physics step. With a 0.25 interval and a 0.02 step, the
            // shot step leaves it at 0.02. It reaches 0.26 twelve steps later, so shots come every
            // 13 steps.
            projectileIntervalTimer += Time.fixedDeltaTime;

            if (projectileIntervalTimer >= projectileInterval) {
                canShootProjectile = true;
            }
        }

        #endregion

        #region Unity Events

        protected virtual void Awake()
        {
            // The generator is a separate object at z -0.9 and is not parented to the weapon.
            projectileGeneratorInstance = Instantiate(projectileGeneratorPrefab, new Vector3(0, 0, -0.9f), Quaternion.identity);
        }

        #endregion

        protected virtual void ShootProjectile()
        {
            var projController = projectileGeneratorInstance.SpawnProjectile(transform.position, Vector3.up, projectileSpeed, 1, true);
            JuicyManager<AudioManager>.Instance.AudioObjects.PaintballGunShoot.Play();
            // Passes shots per second as the animation speed, for example 4 for a 0.25 s interval.
            characterController.PlayPaintballShootingAnimation(1 / projectileInterval);

            /* final check is hack for first tutorial lvl burst shot */
            var doBurstShot = numShotProjectiles == 1 && JuicyManager<PlayerManager>.Instance
                                  .PlayerStatsController.PaintballWeaponBurstUpgradeLevel == 1 &&
                              !JuicyManager<PlayerManager>.Instance.PlayerStatsController.IsTutorialBurstShotCompleted();
            // && binds tighter than ||, so doBurstShot alone also triggers a burst, and -1
            // disables the regular burst. With frequency 3, shots 1 to 3 are single. Shot 4 sees
            // count 3, bursts and resets to 0, and the increment below then makes it 1. After
            // that, every third shot bursts (shots 7, 10, ...).
            if (numShotProjectiles == projectileBurstFrequency && projectileBurstFrequency != -1 || doBurstShot) {
                numShotProjectiles = 0;
                // The side shots are shifted by burstFireDisplacementX and rotated by
                // burstFireAngle degrees about Z, each leaning outward on its own side.
                projectileGeneratorInstance.SpawnProjectile(transform.position - new Vector3(burstFireDisplacementX, 0, 0), Quaternion.Euler(0, 0, burstFireAngle) * Vector3.up, projectileSpeed, 1, false);
                projectileGeneratorInstance.SpawnProjectile(transform.position + new Vector3(burstFireDisplacementX, 0, 0), Quaternion.Euler(0, 0, -burstFireAngle) * Vector3.up, projectileSpeed, 1, false);

                if (doBurstShot) {
                    JuicyManager<PlayerManager>.Instance.PlayerStatsController.SetTutorialBurstShotCompleted();
                }
            }

            // ParticleSystem modules are structs that write through to their system, so setting
            // startColor on the local copy still tints the flash.
            var main = muzzleFlashPS.main;
            main.startColor = projController.SplashColor;
            muzzleFlashPS.Play();
            numShotProjectiles++;
        }

        void TryShootProjectile()
        {
            if (canShootProjectile)
            {
                ShootProjectile();
                canShootProjectile = false;
                // The interval is measured from the moment of this shot.
                projectileIntervalTimer = 0;
            }
        }

        public override void OnReset()
        {
            // Clears the generator and the shot count, so the burst cycle starts over from the
            // first shot.
            projectileGeneratorInstance.Reset();
            numShotProjectiles = 0;
            projectileIntervalTimer = 0;
        }
    }
}
