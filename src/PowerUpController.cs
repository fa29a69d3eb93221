/*
 * Base for power-ups: a serialized type tag plus enable and disable hooks that each concrete
 * power-up implements.
 */
using UnityEngine;

namespace NordeTix
{
    public abstract class PowerUpController : MonoBehaviour
    {
        [SerializeField] 
        private PowerUpType powerUpType;

        public PowerUpType PowerUpType => powerUpType;

        public abstract void OnPowerUpEnabled(PowerUpItem powerUpItem);
        public abstract void OnPowerUpDisabled(PowerUpItem powerUpItem);
    }
}
