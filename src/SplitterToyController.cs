/*
 * A toy that, when destroyed by anything but the rainbow bomb power-up, launches a
 * SpawnerProjectile from its own pool of 5. The target is chosen at random from the neighbouring
 * lanes that can take a SplitterSmallToy at its height, or is its own lane when neither can. The
 * spawner carries the toy's skin level, and ReturnSpawnerToPool puts it back into the pool.
 */
using UnityEngine;
using System.Collections.Generic;

namespace NordeTix
{
    public class SplitterToyController : ToyController
    {
        [Header("SplitterToyController")]
        [SerializeField]
        private SpawnerProjectile spawnerProjectilePrefab;

        private UnityObjectPool<SpawnerProjectile> spawnerPool;

        private SpawnerProjectile spawnerProjectile;

        public void ReturnSpawnerToPool(SpawnerProjectile spawnerProjectile) {
            spawnerPool.Put(spawnerProjectile);
        }

        public override void OnUpdate(float movementSpeed, float laneEndPositionY)
        {
            base.OnUpdate(movementSpeed, laneEndPositionY);
        }

        protected override void OnDestroyed(DamageSourceType damageSourceType)
        {
            base.OnDestroyed(damageSourceType);

            if (damageSourceType == DamageSourceType.RainbowBombPowerUp) return;

            // Edge lanes ask about index -1 or one past the last lane; GetConveyorBeltControllers
            // is indexed only when that check returned true.
            bool leftLaneHasSpaceForSmallToys = ConveyorBeltController.GetLevelController().CanDeployConveyorBeltItemOnLane(ConveyorBeltItemType.SplitterSmallToy, ConveyorBeltController.LaneId - 1, transform.position.y);
            bool rightLaneHasSpaceForSmallToys = ConveyorBeltController.GetLevelController().CanDeployConveyorBeltItemOnLane(ConveyorBeltItemType.SplitterSmallToy, ConveyorBeltController.LaneId + 1, transform.position.y);

            List<float> possibleSpawns = new List<float>();
            if (leftLaneHasSpaceForSmallToys) {
                possibleSpawns.Add(ConveyorBeltController.GetLevelController().GetConveyorBeltControllers()[ConveyorBeltController.LaneId - 1].transform.position.x);
            }
            if (rightLaneHasSpaceForSmallToys) {
                possibleSpawns.Add(ConveyorBeltController.GetLevelController().GetConveyorBeltControllers()[ConveyorBeltController.LaneId + 1].transform.position.x);
            }
            // The own-lane fallback keeps the list non-empty, so Random.Range, whose int upper
            // bound is exclusive, always picks a valid entry.
            if (!leftLaneHasSpaceForSmallToys && !rightLaneHasSpaceForSmallToys) {
                possibleSpawns.Add(ConveyorBeltController.GetLevelController().GetConveyorBeltControllers()[ConveyorBeltController.LaneId].transform.position.x);
            }
            spawnerProjectile = spawnerPool.Pull(true);
            spawnerProjectile.SplitterToyController = this;
            // The target Y is lowered by the movement speed divided by the spawner's
            // AnimationSpeed: a Y of 4, a speed of 2 and an AnimationSpeed of 0.5 give 4 - 4 = 0.
            float toySpawnStartY = transform.position.y - (conveyorBeltController.MovementSpeed * (1 / spawnerProjectile.AnimationSpeed));
            spawnerProjectile.Spawn(transform.position, new Vector3(possibleSpawns[Random.Range(0, possibleSpawns.Count)], toySpawnStartY, transform.position.z), ConveyorBeltItemType.SplitterSmallToy, CurrentSkinLevelIndex);
        }

        public override void OnDespawn() {
            base.OnDespawn();

            // A launched spawner goes back to the pool by itself when it lands, so the toy only
            // lets go of it here.
            spawnerProjectile = null;
        }

        private void Awake() {
            spawnerPool = new UnityObjectPool<SpawnerProjectile>(null, spawnerProjectilePrefab, 5, true);
        }
    }
}
