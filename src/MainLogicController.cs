/*
 * Wires the shared character to this state's level on each enter, then ticks the level and the
 * character from the logic update hooks. The tutorial event subscription and the revive flag last
 * for one match: the subscription is made on enter and removed on exit. On exit both objects are
 * reset, and the coin reward pool and visual effects are cleared so nothing carries into the next
 * match.
 */
using NordeTix.Logic;
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// Joins the character to the level for a match and drives both every frame and fixed step.
    /// </summary>
    public class MainLogicController : LogicController
    {
        [SerializeField] private LevelController levelController;
        [SerializeField] private LifeLostPlankAnimation[] lifeLostPlankAnimations;

        public LevelController GetLevelController()
        {
            return levelController;
        }

        /// <summary>
        /// Starts every plank animation at once.
        /// </summary>
        public void PlayLifeLostAnimation()
        {
            for (int i = 0; i < lifeLostPlankAnimations.Length; i++)
            {
                lifeLostPlankAnimations[i].StartAnimation();
            }
        }

        public override void OnAwakeLogicController()
        {
        }

        public override void OnEnterLogicController()
        {
            JuicyCharacterController characterController = JuicyManager<PlayerManager>.Instance.CharacterController;
            // The character is pointed at this level before it is activated, so its first update
            // already sees the camera and lane limits.
            characterController.LevelController = levelController;
            characterController.SetMainCamera(logicCamera);
            // Horizontal movement is clamped to the outermost lanes of this level.
            characterController.SetMinMaxPositionX(levelController.GetMinLanePositionX(), levelController.GetMaxLanePositionX());
            // Every match starts with the paintball weapon, whatever weapon was active when the
            // previous one ended.
            characterController.SetActiveWeapon(WeaponType.Paintball);
            characterController.gameObject.SetActive(true);

            levelController.Initialize();
            // Cleared for each match; OutOfLivesDialogState sets it once a revive has been
            // granted.
            JuicyManager<PlayerManager>.Instance.PlayerStatsController.WasSaveLivesAlreadyUsed = false;
            JuicyManager<GameLogicEventManager>.Instance.OnTutorialLevelCompleted += levelController.OnTutorialCompleted;

            // Raised only after the level is initialised, so listeners see a ready level; a null
            // check is needed when no one listens.
            if (JuicyManager<GameLogicEventManager>.Instance.OnGameStart != null)
            {
                JuicyManager<GameLogicEventManager>.Instance.OnGameStart();
            }
        }

        public override void UpdateLogicController()
        {
            // The level is advanced before the character on each frame, and the fixed step below
            // keeps the same order.
            levelController.UpdateLevelController();
            JuicyManager<PlayerManager>.Instance.CharacterController.OnUpdate();
        }

        public override void FixedUpdateLogicController()
        {
            levelController.FixedUpdateLevelController();
            JuicyManager<PlayerManager>.Instance.CharacterController.OnFixedUpdate();
        }

        public override void OnExitLogicController()
        {
            // Mirrors the subscription made on enter, so handlers do not stack up across matches.
            JuicyManager<GameLogicEventManager>.Instance.OnTutorialLevelCompleted -= levelController.OnTutorialCompleted;

            levelController.OnReset();
            JuicyCharacterController characterController = JuicyManager<PlayerManager>.Instance.CharacterController;
            characterController.OnReset();
            characterController.gameObject.SetActive(false);
            // Coin rewards and effects still in flight are cleared so that none show up on the
            // home screen.
            MonoSingleton<CoinRewardPoolUiController>.Instance.OnReset();
            JuicyManager<VisualEffectManager>.Instance.Clear();
        }
    }
}
