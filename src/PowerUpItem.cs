/*
 * A conveyor belt item that grants a power-up when hit. After spawn it stays inactive until it
 * moves below y 5, then activates and plays its spawn animation. A hit at or below y 5 plays the
 * hit animation and a pickup sound, marks the item dead, and raises OnPowerUpPickup with its type
 * and duration, which CharacterPowerUpController handles. An escape only plays a fall animation,
 * so power-ups raise no OnConveyorBeltItemEscaped event.
 */
using UnityEngine;

using NordeTix.Audio;
using NordeTix.Logic;

namespace NordeTix
/***************/
{
    public class PowerUpItem : ConveyorBeltItem
    /****************************************/
    {
        #region VARIABLES
        /******************/

        [SerializeField]
        private PowerUpType powerUpType;

        [SerializeField]
        protected Animator animator;

        [SerializeField]
        private float duration;

        private bool isActivated;
        #endregion  //VARIABLES

        #region PROPERTIES
        /*******************/

        public PowerUpType PowerUpType { get { return powerUpType; } }
        #endregion  //PROPERTIES

        #region PUBLIC METHODS
        /************************/

        public void ActivatePowerUp()
        {
            if (JuicyManager<GameLogicEventManager>.Instance.OnPowerUpPickup != null)
            {
                JuicyManager<GameLogicEventManager>.Instance.OnPowerUpPickup(this, duration);
            }
        }
        #endregion  //PUBLIC METHODS


        #region ConveyorBeltItem METHODS
        /*******************************/

        public override void OnSpawn()
        /***************************/
        {
            base.OnSpawn();

            isActivated = false;
            // The item is hidden on spawn; OnUpdate shows it once it passes below the activation
            // height.
            gameObject.SetActive(false);
        }

        public override void OnUpdate(float movementSpeed, float laneEndPositionY)
        /***********************************************************************/
        {
            // Base movement runs first, so the activation check sees the position after this
            // frame's move.
            base.OnUpdate(movementSpeed, laneEndPositionY);

            if (!isActivated)
            {
                //Disable activation zone
                if (transform.position.y < 5.0f)
                {
                    gameObject.SetActive(true);

                    isActivated = true;

                    // Playing Default first restarts the animator from that state before the Spawn
                    // trigger is set.
                    animator.Play("Default");
                    animator.SetTrigger("Spawn");
                }
            }
        }

        public override void OnHit(float damage, DamageSourceType damageSourceType)
        /*********************************************************************/
        {
            // Unlike the base class, this ignores hits on a dead item and uses a cutoff of y 5
            // instead of 6.5.
            if (IsAlive == false)
                return;
            //Disable hit zone
            if (transform.position.y > 5.0f)
                return;

            animator.SetTrigger("ToyHit");
            JuicyManager<AudioManager>.Instance.AudioObjects.PowerupPickup.Play();
            // The item is marked dead, which disables its collider, before the pickup event is
            // raised.
            SetIsAlive(false);
            ActivatePowerUp();
        }

        protected override void OnEscape()
        /*******************************/
        {
            animator.SetTrigger("ToyFall");
        }

        #endregion  //ConveyorBeltItem METHODS
    }
}
