/*
 * Base behaviour for objects that ride down a conveyor belt lane. OnSpawn revives an item and
 * enables its collider. OnUpdate moves the item down at the given speed until it reaches the lane
 * end, then marks it dead and calls OnEscape, which raises OnConveyorBeltItemEscaped. OnHit at or
 * below the height cutoff calls OnDestroyed, which raises OnConveyorBeltItemDestroyed. Destroy
 * hands the item back to its assigned ConveyorBeltController for recycling, and subclasses
 * override the virtual hooks.
 */
#pragma warning disable 649

using UnityEngine;
using System;

using NordeTix.Logic;

namespace   NordeTix
/*************************/
{
    //INFO: Base class for all items that can be added to the Conveyor Belt: Toys, Power-Ups, etc.
    public class ConveyorBeltItem : MonoBehaviour
    /*******************************/
    {
        #region VARIABLES
        /*******************/

        [Header("ConveyorBeltItem")]

        [SerializeField]
        protected Collider2D itemCollider2D;

        /// <summary>
        /// Set at runtime and not serialized; GoalController clears it and reports tutorialId when
        /// a tutorial toy is destroyed.
        /// </summary>
        [NonSerialized]
        public bool isTutorial;

        [SerializeField]
        protected Vector2 itemCollider2DSize = Vector2.zero;

        [SerializeField]
        protected ConveyorBeltItemType conveyorBeltItemType;


        /// <summary>
        /// SetIsAlive also uses this value to enable or disable the collider.
        /// </summary>
        protected bool isAlive = true;

        protected ConveyorBeltController conveyorBeltController;
        /// <summary>
        /// OnSpawn resets this to false, and nothing in this class sets it to true.
        /// </summary>
        protected bool ignoreCollisions;

        [NonSerialized]
        public int tutorialId = -1;


        #endregion  //VARIABLES

        #region PROPERTIES
        /*******************/

        public Collider2D    Collider2D { get { return itemCollider2D; } }
        public Vector2 ItemCollider2DSize { get { return itemCollider2DSize; } }

        public ConveyorBeltItemType ConveyorBeltItemType { get { return conveyorBeltItemType; } }

        public ConveyorBeltController ConveyorBeltController { get { return conveyorBeltController; } set { conveyorBeltController = value; } }

        public bool IsAlive { get { return isAlive; } }

        public bool IgnoreCollisions { get { return ignoreCollisions; } }
        #endregion  //PROPERTIES

        #region PUBLIC METHODS
        /************************/

        public float GetTopPositionY()
        /****************************/
        {
            // Gives the collider's top edge in world space as the bounds centre plus half its
            // height; a centre y of 2 with extents y of 0.5 gives 2.5.
            return itemCollider2D.bounds.center.y + itemCollider2D.bounds.extents.y;
        }


        public void Destroy()
        /******************/
        {
            // ConveyorBeltController must have been assigned through the property before this is
            // called.
            conveyorBeltController.RecycleConveyorBeltItem(this);
        }


        public virtual void SetSkinVariation(int level)
        /*********************************************/
        {
            // THIS METHOD IS MEANT TO BE OVERRIDDEN
        }


        public virtual void OnSpawn()
        /**************************/
        {
            // Also re-enables the collider, which SetIsAlive(false) turns off when an item
            // escapes.
            SetIsAlive(true);
            ignoreCollisions = false;
        }


        public virtual void OnDespawn()
        /***************************/
        {
            // THIS METHOD IS MEANT TO BE OVERRIDDEN
        }


        public virtual void OnHit(float damage, DamageSourceType damageSourceType)
        /****************************/
        {
            // The base class ignores hits while the item is above y 6.5; it does not check isAlive
            // here.
            if (transform.position.y > 6.5f)
            {
                return;
            }

            OnDestroyed(damageSourceType);
        }


        public virtual void OnUpdate(float movementSpeed, float laneEndPositionY)
        /************************************************************************/
        {
            if (!isAlive)
            {
                return;
            }

            // Moves straight down by movementSpeed world units per second, scaled by frame time.
            transform.position += Vector3.down * Time.deltaTime * movementSpeed;

            // On reaching or passing the lane end the item dies; the isAlive guard above keeps
            // OnEscape from running again on later frames.
            if (transform.position.y <= laneEndPositionY)
            {
                SetIsAlive(false);
                OnEscape();
            }
        }
        #endregion  //PUBLIC METHODS

        #region PROTECTED METHODS
        /**************************/

        protected void SetIsAlive(bool isAlive)
        /*************************************/
        {
            this.isAlive = isAlive;
            // The collider is optional; without one, only the flag changes.
            if (itemCollider2D != null)
            {
                itemCollider2D.enabled = isAlive;
            }
        }

        protected virtual void OnEscape()
        /******************************/
        {
            if (JuicyManager<GameLogicEventManager>.Instance.OnConveyorBeltItemEscaped != null)
            {
                JuicyManager<GameLogicEventManager>.Instance.OnConveyorBeltItemEscaped(this);
            }
        }

        protected virtual void OnDestroyed(DamageSourceType damageSourceType)
        /********************************/
        {
            if (JuicyManager<GameLogicEventManager>.Instance.OnConveyorBeltItemDestroyed != null)
            {
                JuicyManager<GameLogicEventManager>.Instance.OnConveyorBeltItemDestroyed(this);
            }
        }

        #endregion  //PROTECTED METHODS
    }
}
