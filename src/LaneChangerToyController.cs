/*
 * A toy that jumps sideways onto a free neighbouring lane whenever timeToSwitch runs out.
 * TryToSwitchLane checks the neighbours, and JumpToLane puts a Dummy item on the target lane at
 * the toy's height. Over laneSwitchAnimationLength the toy moves from its start position toward
 * that dummy, which keeps moving with its own lane, while LateUpdate drives the jump scale and
 * shadow curves. When the jump ends, the dummy is destroyed and the level controller attaches the
 * toy to the target lane. During a jump base.OnUpdate is skipped, so the toy's own lane does not
 * move it.
 */
using NordeTix.Audio;
using NordeTix.Logic;
using UnityEngine;

namespace NordeTix
{
    public class LaneChangerToyController : ToyController
    {
        [Header("LaneChangerToyController")]
        [SerializeField]
        private GameObject toyGo;
        [SerializeField]
        private SpriteRenderer shadowSpriteRenderer;
        // lane switch
        [SerializeField]
        private float laneSwitchCooldown;
        // lane switch animation
        [SerializeField]
        private float laneSwitchAnimationLength;
        [SerializeField]
        private float jumpHeight;
        [SerializeField]
        private AnimationCurve laneSwitchMovementXac;
        [SerializeField]
        private AnimationCurve laneSwitchMovementYac;
        [SerializeField]
        private AnimationCurve jumpScaleXac;
        [SerializeField]
        private AnimationCurve jumpScaleYac;
        [SerializeField]
        private AnimationCurve shadowOffsetYac;
        [SerializeField]
        private AnimationCurve shadowScaleAc;

        /// <summary>
        /// While true, OnUpdate animates the jump and returns early, which also pauses the switch
        /// countdown.
        /// </summary>
        private bool isAnimatingJump;
        private Vector3 startPosition;
        /// <summary>
        /// Placeholder on the target lane; its current position is the jump's end point on every
        /// frame.
        /// </summary>
        private ConveyorBeltItem dummyItem;
        private float laneSwitchAnimationTimer;

        /// <summary>
        /// Captured once in Awake so that spawns and jump frames can restore or scale from the
        /// prefab's shadow values.
        /// </summary>
        private float shadowDefaultPositionY;
        private Vector3 shadowDefaultScale;

        private float timeToSwitch = float.MaxValue;
        /// <summary>
        /// Stays -1 until the first jump picks a lane.
        /// </summary>
        private int laneSwitchTargetLaneId = -1;

        private void Awake()
        {
            shadowDefaultPositionY = shadowSpriteRenderer.transform.localPosition.y;
            shadowDefaultScale = shadowSpriteRenderer.transform.localScale;
        }

        public override void OnSpawn()
        {
            base.OnSpawn();
            timeToSwitch = laneSwitchCooldown;

            // reset jump animation
            toyGo.transform.localScale = Vector3.one;
            isAnimatingJump = false;

            // Shadow alpha, scale and local Y are put back to their Awake values, so every spawn
            // starts from the same shadow state.
            Color shadowsColor = shadowSpriteRenderer.color;
            shadowsColor.a = 1f;
            shadowSpriteRenderer.color = shadowsColor;

            shadowSpriteRenderer.transform.localScale = shadowDefaultScale;

            Vector3 shadowSpriteLocalPosition = shadowSpriteRenderer.transform.localPosition;
            shadowSpriteLocalPosition.y = shadowDefaultPositionY;
            shadowSpriteRenderer.transform.localPosition = shadowSpriteLocalPosition;
        }

        public override void OnUpdate(float movementSpeed, float laneEndPositionY)
        {
            if (!IsAlive)
            {
                return;
            }

            RefreshRendererBounds();

            if (isAnimatingJump)
            {
                laneSwitchAnimationTimer += Time.deltaTime;
                // Clamping makes progress exactly 1 on the last frame, and clearing the flag here
                // lets this same frame place the toy and finish the jump below.
                if (laneSwitchAnimationTimer >= laneSwitchAnimationLength)
                {
                    laneSwitchAnimationTimer = laneSwitchAnimationLength;
                    isAnimatingJump = false;
                }
                float progress = laneSwitchAnimationTimer / laneSwitchAnimationLength;
                // The Bezier control point is the average of the start and target Y, raised by
                // jumpHeight: a start of 4, a target of 3.8 and a jumpHeight of 0.5 give 4.4.
                float middlePointY = startPosition.y + dummyItem.transform.position.y;
                middlePointY = middlePointY * 0.5f;
                middlePointY += jumpHeight;
                Vector3 newPosition = new Vector3(
                    // X
                    Mathf.LerpUnclamped(startPosition.x, dummyItem.transform.position.x, laneSwitchMovementXac.Evaluate(progress)),
                    // Y
                    Interpolation.BezierQuadratic(startPosition.y, middlePointY, dummyItem.transform.position.y, laneSwitchMovementYac.Evaluate(progress)),
                    // Z
                    startPosition.z);
                transform.position = newPosition;
                // The dummy is destroyed and the toy handed to the target lane only after the
                // final position has been written.
                if (!isAnimatingJump)
                {
                    (dummyItem as DummyToyController).Destroy();
                    dummyItem = null;

                    ConveyorBeltController.GetLevelController().AttachConveyorBeltItemToAnotherLane(this, laneSwitchTargetLaneId);
                }
                return;
            }

            // This is reached only when not jumping. TryToSwitchLane always adds a cooldown, so a
            // failed attempt retries one cooldown later.
            if (timeToSwitch <= 0)
            {
                TryToSwitchLane();
            }

            timeToSwitch -= Time.deltaTime;

            base.OnUpdate(movementSpeed, laneEndPositionY);
        }

        private void LateUpdate()
        {
            // Uses the timer value OnUpdate last set; the z scale stays at 1 and the shadow is
            // scaled from its default.
            if (isAnimatingJump)
            {
                // scale animation
                float progress = laneSwitchAnimationTimer / laneSwitchAnimationLength;

                toyGo.transform.localScale = new Vector3(jumpScaleXac.Evaluate(progress), jumpScaleYac.Evaluate(progress), 1f);
                
                Vector3 shadowLocalPosition = shadowSpriteRenderer.transform.localPosition;
                shadowLocalPosition.y = shadowDefaultPositionY + shadowOffsetYac.Evaluate(progress);
                shadowSpriteRenderer.transform.localPosition = shadowLocalPosition;
                shadowSpriteRenderer.transform.localScale = shadowDefaultScale * shadowScaleAc.Evaluate(progress);
            }
        }

        private void TryToSwitchLane()
        {
            int laneId = conveyorBeltController.LaneId;
            // Each flag is true when that neighbour would have no collision at the toy's height.
            bool leftLaneFree = false, rightLaneFree = false;
            // Lanes are treated as 0 to 3: lane 0 only checks its right neighbour and lane 3 only
            // its left.
            if (laneId > 0)
            {
                leftLaneFree = conveyorBeltController.GetLevelController().GetConveyorBeltControllers()[laneId - 1].WouldCollideWithItemOnLane(this, transform.position.y) == false;
            }
            if (laneId < 3)
            {
                rightLaneFree = conveyorBeltController.GetLevelController().GetConveyorBeltControllers()[laneId + 1].WouldCollideWithItemOnLane(this, transform.position.y) == false;
            }

            // When both neighbours are free, each side has an even chance; when neither is free,
            // no jump starts.
            if (leftLaneFree && rightLaneFree)
            {
                if (Random.Range(0f, 1f) < 0.5f)
                {
                    JumpToLane(laneId - 1);
                    
                }
                else
                {
                    JumpToLane(laneId + 1);
                }
            }
            else if (leftLaneFree)
            {
                JumpToLane(laneId - 1);
            }
            else if (rightLaneFree)
            {
                JumpToLane(laneId + 1);
            }

            timeToSwitch += laneSwitchCooldown;
        }

        private void JumpToLane(int laneId)
        {
            isAnimatingJump = true;
            laneSwitchTargetLaneId = laneId;
            laneSwitchAnimationTimer = 0f;
            startPosition = transform.position;
            // The dummy is placed at the toy's current Y, so the jump starts level with the toy.
            dummyItem = conveyorBeltController.GetLevelController().PutItemOnLane(laneId, ConveyorBeltItemType.Dummy, transform.position.y, false);
        }
    }
}
