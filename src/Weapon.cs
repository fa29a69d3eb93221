/*
 * Base of a weapon the character holds. It keeps two flags for its subclasses: isAttached, set by
 * OnAttached and cleared by OnDetached, and isTriggerActive, set by TriggerPress and cleared by
 * TriggerRelease or by detaching. Subclasses supply the per-physics-step behaviour and the reset.
 */
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// A weapon the character carries: attached while it is the active one, firing while its
    /// trigger is held.
    /// </summary>
    public abstract class Weapon : MonoBehaviour
    {
        [SerializeField] protected float damage = 1f;

        protected bool isAttached;
        protected bool isTriggerActive;
        protected JuicyCharacterController characterController;

        public virtual void OnAttached()
        {
            isAttached = true;
        }

        public virtual void OnDetached()
        {
            isAttached = false;
            // Detaching also drops the trigger, so a weapon put away while held comes back not
            // firing until it is pressed again.
            isTriggerActive = false;
        }

        public abstract void OnFixedUpdate();

        public abstract void OnReset();

        public virtual void TriggerPress()
        {
            isTriggerActive = true;
        }

        public virtual void TriggerRelease()
        {
            isTriggerActive = false;
        }

        public bool GetIsTriggerActive()
        {
            return isTriggerActive;
        }

        public void SetCharacterController(JuicyCharacterController characterController)
        {
            this.characterController = characterController;
        }
    }
}
