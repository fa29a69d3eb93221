/*
 * Tracks the timed power-ups a character has, listening for pickup events from the game logic
 * event manager. A pickup of a new type adds an entry, tells the matching PowerUpController it is
 * enabled and raises OnPowerUpEnabled. A pickup of a type already in the list only restarts that
 * entry's timer. Update advances each timer by frame time; when a timer reaches its duration,
 * Update disables the matching controller, raises OnPowerUpDisabled and drops the entry. OnReset
 * disables the controller of every entry and empties the list without raising that event.
 */
using System.Collections.Generic;
using UnityEngine;

using NordeTix.Logic;

namespace NordeTix
/***************/
{
    public class CharacterPowerUpController : MonoBehaviour
    {
        #region SUB-CLASSES
        /********************/

        private class TimedPowerUp
        {
            public PowerUpItem powerUpItem;
            /// <summary>
            /// powerUpTime is the duration passed with the pickup, in seconds; powerUpTimer counts
            /// up from zero toward it.
            /// </summary>
            public float powerUpTime;
            public float powerUpTimer;
            public bool powerUpActive;

            public TimedPowerUp(PowerUpItem powerUpItem, float powerUpTime)
            {
                this.powerUpItem = powerUpItem;
                this.powerUpTime = powerUpTime;
                this.powerUpTimer = 0.0f;
            }
        }
        #endregion  //SUB-CLASSES


        #region VARIABLES
        /******************/

        [SerializeField]
        private List<PowerUpController> powerUpControllers;

        /// <summary>
        /// Holds at most one entry per PowerUpType, because OnPowerUpPickup refreshes an existing
        /// entry instead of adding a second one. The list is created in Awake.
        /// </summary>
        private List<TimedPowerUp> timedPowerUps;

        /// <summary>
        /// Starts at float.MinValue so that it compares as earlier than any real Time.time until
        /// the first rainbow bomb pickup.
        /// </summary>
        private float rainbowBombLastTimeOfUse = float.MinValue;
        #endregion  //VARIABLES


        #region PROPERTIES
        /*******************/

        public float RainbowBombLastTimeOfUse { get { return rainbowBombLastTimeOfUse; } }
        #endregion  //PROPERTIES

        #region PUBLIC METHODS
        /***********************/

        public void OnReset()
        /*****************/
        {
            // For each entry, only the first controller with a matching type is disabled, and
            // OnPowerUpDisabled is not raised here.
            for (int tpuIndex = timedPowerUps.Count - 1; tpuIndex >= 0; --tpuIndex)
            {
                for (int i = 0; i < powerUpControllers.Count; ++i)
                {
                    if (timedPowerUps[tpuIndex].powerUpItem.PowerUpType == powerUpControllers[i].PowerUpType)
                    {
                        powerUpControllers[i].OnPowerUpDisabled(timedPowerUps[tpuIndex].powerUpItem);
                        break;
                    }
                }
            }

            timedPowerUps.Clear();
        }

        public bool IsPowerUpActive(PowerUpType powerUpType)
        /************************************************/
        {
            // An entry's presence in the list is what counts as active; Update removes entries
            // once they expire.
            for (int i = 0; i < timedPowerUps.Count; ++i)
            {
                if (timedPowerUps[i].powerUpItem.PowerUpType == powerUpType)
                {
                    return true;
                }
            }

            return false;
        }

        public bool IsPowerUpActive(PowerUpType powerUpType, out float timeRemaining)
        /**************************************************************************/
        {
            for (int i = 0; i < timedPowerUps.Count; ++i)
            {
                if (timedPowerUps[i].powerUpItem.PowerUpType == powerUpType)
                {
                    // A 10 s power-up with 3.5 s elapsed reports 6.5 s remaining.
                    timeRemaining = timedPowerUps[i].powerUpTime - timedPowerUps[i].powerUpTimer;
                    return true;
                }
            }
            timeRemaining = 0.0f;
            return false;
        }
        #endregion  //PUBLIC METHODS


        #region UNITY METHODS
        /**********************/

        private void Awake()
        /*****************/
        {
            timedPowerUps = new List<TimedPowerUp>();
        }

        private void OnEnable()
        /***********************/
        {
            // Subscribing in OnEnable and unsubscribing in OnDisable means pickups that happen
            // while this component is disabled are not tracked.
            JuicyManager<GameLogicEventManager>.Instance.OnPowerUpPickup += OnPowerUpPickup;
        }

        private void OnDisable()
        /************************/
        {
            JuicyManager<GameLogicEventManager>.Instance.OnPowerUpPickup -= OnPowerUpPickup;
        }

        private void Update()
        /*************/
        {
            // The loop runs from the end, so removing the current entry does not shift the indexes
            // still to be visited.
            for (int tpuIndex = timedPowerUps.Count - 1; tpuIndex >= 0; --tpuIndex)
            {
                TimedPowerUp tpu = timedPowerUps[tpuIndex];

                tpu.powerUpTimer += Time.deltaTime;
                // The check is >=, so with a 5 s duration the entry expires on the first frame its
                // summed frame time reaches 5 s, usually a little past it.
                if (tpu.powerUpTimer >= tpu.powerUpTime)
                {
                    for (int i = 0; i < powerUpControllers.Count; ++i)
                    {
                        if (timedPowerUps[tpuIndex].powerUpItem.PowerUpType == powerUpControllers[i].PowerUpType)
                        {
                            powerUpControllers[i].OnPowerUpDisabled(timedPowerUps[tpuIndex].powerUpItem);
                            break;
                        }
                    }

                    // The null check skips the call when the event has no subscribers.
                    if (JuicyManager<GameLogicEventManager>.Instance.OnPowerUpDisabled != null)
                    {
                        JuicyManager<GameLogicEventManager>.Instance.OnPowerUpDisabled(tpu.powerUpItem);
                    }

                    timedPowerUps.Remove(tpu);
                }
            }
        }
        #endregion  //UNITY METHODS


        #region EVENTS
        /***************/

        private void OnPowerUpPickup(PowerUpItem powerUpItem, float duration)
        /******************************************************************/
        {
            //Store last used Rainbow Bomb time
            if (powerUpItem.PowerUpType == PowerUpType.RainbowBomb)
            {
                // This runs before the duplicate check, so every rainbow bomb pickup is recorded,
                // including one that only refreshes an active entry.
                rainbowBombLastTimeOfUse = Time.time;
            }

            //Update current Power-Up if exists
            for (int i = 0; i < timedPowerUps.Count; ++i)
            {
                if (timedPowerUps[i].powerUpItem.PowerUpType == powerUpItem.PowerUpType)
                {
                    // A refresh restarts the elapsed time but keeps the stored duration and item.
                    // The new pickup's duration is ignored, and no enable callback or event runs
                    // again.
                    timedPowerUps[i].powerUpTimer = 0;
                    return;
                }
            }

            timedPowerUps.Add(new TimedPowerUp(powerUpItem, duration));

            // Only the first controller whose type matches is enabled. If no controller matches,
            // the entry is still timed and OnPowerUpEnabled still fires.
            for (int i = 0; i < powerUpControllers.Count; ++i)
            {
                if (powerUpItem.PowerUpType == powerUpControllers[i].PowerUpType)
                {
                    powerUpControllers[i].OnPowerUpEnabled(powerUpItem);
                    break;
                }
            }

            if (JuicyManager<GameLogicEventManager>.Instance.OnPowerUpEnabled != null)
            {
                JuicyManager<GameLogicEventManager>.Instance.OnPowerUpEnabled(powerUpItem);
            }
        }
        #endregion  //EVENTS
    }
}
