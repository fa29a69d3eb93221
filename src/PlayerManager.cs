/*
 * Owns the player objects: one character controller instantiated from a prefab in OnCreate, plus
 * upgrade and stats controllers set in the inspector. All three are exposed read-only to other
 * managers such as the ad and power-up code.
 */
using UnityEngine;

namespace NordeTix
{
    public class PlayerManager : Logic.JuicyManager<PlayerManager>
    {
        private const string TAG = "PlayerManager";

        [SerializeField]
        private JuicyCharacterController characterControllerPrefab;
        [SerializeField]
        private PlayerUpgradeController playerUpgradeController;
        [SerializeField]
        private PlayerStatsController playerStatsController;

        private JuicyCharacterController characterControllerInstance;

        public JuicyCharacterController CharacterController => characterControllerInstance;
        public PlayerUpgradeController PlayerUpgradeController => playerUpgradeController;
        public PlayerStatsController PlayerStatsController => playerStatsController;

        public override void OnCreate()
        {
            base.OnCreate();
            
            // The character is spawned at z = -1 and left inactive; CharacterController stays null
            // until OnCreate has run.
            characterControllerInstance = Instantiate(characterControllerPrefab, new Vector3(0f, 0f, -1f), 
                                                      Quaternion.identity);
            characterControllerInstance.gameObject.SetActive(false);
        }
    }
}
