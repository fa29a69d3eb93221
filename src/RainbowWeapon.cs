/*
 * Variant of the paintball weapon that fires a fast single stream. After the base reads the
 * upgrades, it overrides speed to 20 and interval to 0.02. Its ShootProjectile spawns only the
 * straight shot, with the weapon's damage and the shoot sound, and no burst, animation or muzzle
 * flash. A particle effect parented to the weapon plays while the trigger is held and stops on
 * release. Reset also clears that effect.
 */
using UnityEngine;
using NordeTix.Audio;
using NordeTix.Logic;

namespace NordeTix
{
    public class RainbowWeapon : PaintballWeapon
    {
        [SerializeField] ParticleSystem rainbowVFXPrefab;
        ParticleSystem rainbowVFXInstance;

        #region Inherited Methods

        public override void OnAttached()
        {
            base.OnAttached();

            projectileSpeed = 20;
            projectileInterval = 0.02f;
        }

        public override void TriggerPress()
        {
            base.TriggerPress();

            // Starts only when idle, so repeated presses do not restart the effect.
            if (!rainbowVFXInstance.isPlaying)
            {
                rainbowVFXInstance.Play();
            }

		}

		public override void TriggerRelease()
		{
			base.TriggerRelease();
			rainbowVFXInstance.Stop();
		}

        #endregion

        #region Unity Events

        protected override void Awake()
        {
            base.Awake();

            rainbowVFXInstance = Instantiate(rainbowVFXPrefab, Vector3.zero, Quaternion.Euler(-90, 0, 0));
			rainbowVFXInstance.transform.SetParent(transform);
        }

        #endregion

        protected override void ShootProjectile()
        {
            projectileGeneratorInstance.SpawnProjectile(transform.position, Vector3.up, projectileSpeed, damage, true);
			JuicyManager<AudioManager>.Instance.AudioObjects.PaintballGunShoot.Play();
        }

        public override void OnReset()
        {
            base.OnReset();

            rainbowVFXInstance.Stop();
            rainbowVFXInstance.Clear();
        }
    }
}
