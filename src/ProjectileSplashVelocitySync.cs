/*
 * Makes splash particles move with the belts. Every frame, each playing system in ps copies its
 * particles into a shared buffer; each particle's world X picks a lane through the level
 * controller, its velocity is set straight down at that lane's MovementSpeed, and the particles
 * are written back. The level controller is fetched lazily from the player's character, and frames
 * without one change nothing.
 */
using UnityEngine;

namespace NordeTix
{
    public class ProjectileSplashVelocitySync : MonoBehaviour
    {
        [SerializeField]
        private ParticleSystem[] ps;

        private LevelController levelController;

        ParticleSystem.Particle[] particles;

        void Update()
        {
            AllocateIfNeeded();

            if (levelController == null)
            {
                levelController = NordeTix.Logic.JuicyManager<PlayerManager>.Instance.CharacterController.LevelController;

                if (levelController == null)
                {
                    return;
                }
            }

            for (int j = 0; j < ps.Length; j++)
            {
                if (ps[j].isPlaying)
                {
                    int particleCount = ps[j].GetParticles(particles);
                    for (int i = 0; i < particleCount; i++)
                    {
                        // Local-space positions are converted to world space before the lane
                        // lookup.
                        var worldPosition = ps[j].main.simulationSpace == ParticleSystemSimulationSpace.World
                        ? particles[i].position
                        : ps[j].transform.TransformPoint(particles[i].position);

                        ConveyorBeltController closestLaneController = levelController.GetConveyorBeltControllerFromPositionX(worldPosition.x);
                        
                        // A particle with no lane at its X keeps its current velocity.
                        if (closestLaneController != null)
                        {
                            var newVelocity = new Vector3(0, -closestLaneController.MovementSpeed, 0);
                            particles[i].velocity = newVelocity;
                        }
                    }

                    ps[j].SetParticles(particles, particleCount);
                }
            }
        }

        void AllocateIfNeeded()
        {
            // The buffer holds the sum of all systems' maxParticles, for example 150 for systems
            // of 50 and 100, and it only ever grows.
            int maxRequired = 0;
            for (int i = 0; i < ps.Length; ++i)
            {
                maxRequired += ps[i].main.maxParticles;
            }

            if (particles == null || particles.Length < maxRequired)
            {
                particles = new ParticleSystem.Particle[maxRequired];
            }
        }
    }
}
