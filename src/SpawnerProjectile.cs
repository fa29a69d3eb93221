/*
 * A pooled projectile that carries a new conveyor belt item along an arc from a start point to an
 * end point. Spawn reserves the item from the level controller and starts the flight. FixedUpdate
 * moves the projectile along a quadratic Bezier whose control point sits height units above the
 * midpoint, with progress shaped by the curve. When the timer reaches 1, the projectile hides
 * itself, puts the reserved item on the lane under its final x position, and returns itself to the
 * SplitterToyController pool, which must be assigned beforehand.
 */
using UnityEngine;

using NordeTix.Logic;

namespace NordeTix
/***************/
{
    public class SpawnerProjectile : MonoBehaviour
    /*******************************************/
    {
        #region VARIABLES
        /******************/

        [SerializeField]
        private ParticleSystem trailsPS;

        [SerializeField]
        private Renderer projectileRenderer;

        [SerializeField]
        private AnimationCurve animationCurve;


        [SerializeField]
        private float speed = 1.0f;

        [SerializeField]
        private float height = 1.0f;

        private Vector3 startPos;
        private Vector3 endPos;

        private bool active;
        private float timer;

        private SplitterToyController splitterToyController;

        private ConveyorBeltItem conveyorBeltItem;

        /// <summary>
        /// -1 is passed through to PutItemOnLane when no skin level is given.
        /// </summary>
        private int skinLevelIndex = -1;
        #endregion  //VARIABLES

        #region PROPERTIES
        /*******************/

        public SplitterToyController SplitterToyController { get { return splitterToyController; } set { splitterToyController = value; } }

        public float AnimationSpeed { get { return speed; } }
        #endregion  //PROPERTIES


        #region PUBLIC METHODS
        /***********************/

        public ConveyorBeltItem Spawn(Vector3 startPos, Vector3 endPos, ConveyorBeltItemType conveyorBeltItemType, int skinLevelIndex = -1)
        {
            this.startPos = startPos;
            this.endPos = endPos;
            this.skinLevelIndex = skinLevelIndex;

            active = true;

            transform.position = startPos;
            projectileRenderer.enabled = true;
            trailsPS.Play();

            timer = 0f;

            // The item is reserved at launch and placed on a lane only on arrival, but the caller
            // receives it at once.
            conveyorBeltItem = JuicyManager<PlayerManager>.Instance.CharacterController.LevelController.ReserveConveyorBeltItem(conveyorBeltItemType);
            return conveyorBeltItem;
        }
        #endregion  //PUBLIC METHODS

        #region UNITY METHODS
        /**********************/

        private void FixedUpdate()
        /***********************/
        {
            if (active)
            {
                // Uses fixed-step timing, so with speed 2 the flight lasts about 0.5 s of physics
                // time.
                timer += Time.fixedDeltaTime * speed;
                float t = animationCurve.Evaluate(timer);

                // With start (0,0,0), end (2,0,0) and height 1 the control point is (1,1,0); the
                // curved t picks the point along that arc.
                Vector3 currentPos = Interpolation.BezierQuadratic(startPos, (endPos + startPos) * 0.5f + new Vector3(0, height, 0), endPos, t);
                transform.position = currentPos;

                // The raw timer ends the flight, not the curved t, so the final position is the
                // curve's value at the slightly overshot timer.
                if (timer >= 1f)
                {
                    active = false;
                    projectileRenderer.enabled = false;
                    trailsPS.Stop();

                    Spawn();
                }
            }
        }
        #endregion  //UNITY METHODS

        #region PRIVATE METHODS
        /*************************/

        private void Spawn()
        {
            ConveyorBeltController conveyorBeltController = JuicyManager<PlayerManager>.Instance.CharacterController.LevelController.GetConveyorBeltControllerFromPositionX(transform.position.x);
            // If no lane lies under the final x position, the reserved item is not placed, but the
            // projectile still returns to the pool.
            if (conveyorBeltController != null)
                JuicyManager<PlayerManager>.Instance.CharacterController.LevelController.PutItemOnLane(conveyorBeltItem, conveyorBeltController.LaneId, transform.position.y, skinLevelIndex);
            splitterToyController.ReturnSpawnerToPool(this);
        }
        #endregion  //PRIVATE METHODS
    }
}
