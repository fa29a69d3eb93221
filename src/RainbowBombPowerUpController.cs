/*
 * Rainbow bomb power-up. Awake builds a pool of bomb animations. Enabling the power-up pulls one
 * animation, places it at the picked-up item, links it back here, shows and plays it, and shakes
 * the camera. Trigger hits reported through the animation damage any registered ConveyorBeltItem,
 * and the animation returns itself to the pool through Destroy.
 */
using UnityEngine;

namespace NordeTix
{
    public class RainbowBombPowerUpController : PowerUpController
    {
        [SerializeField]
        private RainbowBombAnimationController bombAnimationPrefab;
        [SerializeField]
        private VisualEffect rainbowSplashVFX;
        
        private UnityObjectPool<RainbowBombAnimationController> bombAnimations;

        [SerializeField]
        private float damage = 3;
        [SerializeField]
        private float shakeAnimationDelay = 0.4f;

        public override void OnPowerUpEnabled(PowerUpItem powerUpItem)
        {
            RainbowBombAnimationController bombAnimationController = bombAnimations.Pull(true);
            bombAnimationController.transform.position = powerUpItem.transform.position;
            // The link is set on every pull because pooled instances are reused and relay hits and
            // Destroy through this reference.
            bombAnimationController.SetRainbowBombPowerUpController(this);
            bombAnimationController.SetVisibility(true);
            bombAnimationController.Play();
            
            PlayerManager.Instance.CharacterController.LevelController.GameCameraShakeController.Shake(shakeAnimationDelay);
            PlayerManager.Instance.CharacterController.LevelController.IncrementRainbowBombTrigger();
        }

        public override void OnPowerUpDisabled(PowerUpItem powerUpItem)
        {
        }

        public void OnTriggerEnter2DCustom(Collider2D collider)
        {
            // Colliders never registered with CollisionMapManager, or registered to something
            // other than a ConveyorBeltItem, give null and are ignored.
            ConveyorBeltItem toyController = CollisionMapManager.Instance.GetObjectByCollider<ConveyorBeltItem>(collider);

            if (toyController != null)
            {
                // Each hit applies the serialized damage, 3 by default, then plays the splash at
                // the item and the explosion sound.
                toyController.OnHit(damage, DamageSourceType.RainbowBombPowerUp);
                rainbowSplashVFX.Play(toyController.transform.position);
                Audio.AudioManager.Instance.AudioObjects.BombExplosion.Play();
            }
        }

        public void Destroy(RainbowBombAnimationController bombAnimationController)
        {
            bombAnimations.Put(bombAnimationController);
        }

        private void Awake()
        {
            bombAnimations = new UnityObjectPool<RainbowBombAnimationController>(null, bombAnimationPrefab, 5);
        }
    }
}
