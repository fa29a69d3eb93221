/*
 * A toy that, while alive, alternates between hidden and revealed each time timeToSwitch counts
 * down to zero, firing the Open or Close animator trigger and adding one revealAnimationCooldown
 * per switch. Revealing also enables the collider. OnSpawn starts the toy hidden with the collider
 * off, and destruction marks it revealed without animation.
 */
using Sirenix.OdinInspector;
using UnityEngine;

namespace NordeTix
{
    public class HidingToyController : ToyController
    {
        [Header("HidingToyController")]
        [MinValue(1.0)]
        [SerializeField]
        private float revealAnimationCooldown;

        [SerializeField]
        protected Renderer hiddenToyRendererBox;

        [SerializeField]
        protected Renderer revealedToyRendererBox;
        
        private bool isHidden = true;

        /// <summary>
        /// Stays at float.MaxValue until OnSpawn sets it, so no switch happens before then.
        /// </summary>
        private float timeToSwitch = float.MaxValue;

        public override void OnSpawn()
        {
            base.OnSpawn();
            
            animator.ResetTrigger("Open");
            animator.ResetTrigger("Close");

            DisableCollider();
            SetVisibility(true, true);

            timeToSwitch = revealAnimationCooldown;
        }

        public override void OnUpdate(float movementSpeed, float laneEndPositionY)
        {
            base.OnUpdate(movementSpeed, laneEndPositionY);

            if (!IsAlive)
            {
                return;
            }

            if (timeToSwitch <= 0)
            {
                SetVisibility(!isHidden);
            }

            // Counts down by the fixed step on each call: with a cooldown of 2 and a step of 0.02,
            // about 100 calls pass before the next switch.
            timeToSwitch -= Time.fixedDeltaTime;
        }

        public void EnableCollider()
        {
            itemCollider2D.enabled = true;
        }

        public void DisableCollider()
        {
            itemCollider2D.enabled = false;
        }
        
        protected override void OnDestroyed(DamageSourceType damageSourceType)
        {
            base.OnDestroyed(damageSourceType);
            SetVisibility(false, true);
        }
        
        /// <summary>
        /// With skipAnimation set, only isHidden changes: no trigger fires, the collider is
        /// untouched and the timer gets no extra time.
        /// </summary>
        private void SetVisibility(bool hide, bool skipAnimation = false)
        {
            if (!hide && !skipAnimation)
            {
                animator.SetTrigger("Open");
                EnableCollider();
                timeToSwitch += revealAnimationCooldown;
            }

            if (hide && !skipAnimation)
            {
                animator.SetTrigger("Close");
                timeToSwitch += revealAnimationCooldown;
            }

            isHidden = hide;
        }
    }
}
