/*
 * Checks visual behaviour by launching the game or playing a level, advancing the simulated clock
 * with EngineHost.Run and Frame, and then reading renderers, materials, transforms and physics
 * bodies. The gold coin is assembled by hand, with each private reference set through
 * EngineHost.Set before the object is activated. Play, Quiet, Hold, Find and Named are helpers
 * inherited from the test base.
 */
using System.Linq;
using NordeTix.Logic;
using UnityEngine;
using Xunit;

namespace NordeTix.Tests
{
    /// <summary>Effects, camera and belt visuals and the controls tutorial.</summary>
    public class EffectsTests : GameTest
    {
        [Fact]
        public void EffectsComeFromThePreloadedPoolGoBackWhenDoneAndClearAll()
        {
            Launch();
            VisualEffectManager manager = JuicyManager<VisualEffectManager>.Instance;
            VisualEffect prefab = ((VisualEffect[])EngineHost.Get(manager, "visualEffectsToPreload"))[0];
            VisualEffect[] preloaded = manager.GetComponentsInChildren<VisualEffect>(true);
            // Five copies are preloaded as children of the manager, and includeInactive counts
            // them while they are hidden.
            Assert.Equal(5, preloaded.Length);

            VisualEffect first = prefab.Play(Vector3.up);
            VisualEffect second = prefab.Play(Vector3.down);
            // Playing the prefab hands out a pooled copy, active and placed at the given point.
            Assert.Contains(first, preloaded);
            Assert.True(first.gameObject.activeSelf && first.IsAlive());
            Assert.Equal(Vector3.down, second.transform.position);

            EngineHost.Run(1.3f);
            // After 1.3 seconds the first effect has finished and is deactivated, so the third
            // play draws from the pool again.
            Assert.False(first.gameObject.activeSelf);
            VisualEffect third = prefab.Play(Vector3.zero);
            Assert.Contains(third, preloaded);

            manager.Clear();
            // Clear deactivates the effect that is still playing.
            Assert.False(third.gameObject.activeSelf);
        }

        [Fact]
        public void CameraFollowsTheAspectAndThePlanksGetAHalfScreenSplashTexture()
        {
            Play();
            Camera camera = States.GetCurrentLogicController<MainLogicController>().logicCamera;
            // At the default 1080 by 1920 screen the size is 5; after one frame at the taller 1080
            // by 2340 screen it is 5.6.
            Assert.Equal(5f, camera.orthographicSize, 2);
            EngineHost.SetScreen(1080, 2340);
            EngineHost.Frame();
            Assert.Equal(5.6f, camera.orthographicSize, 2);

            RenderTexture splash = Find<CameraRenderTextureSizeSync>().GetComponent<Camera>().targetTexture;
            Assert.Equal(540, splash.width);
            // 540 by 960 is half of each side of the default 1080 by 1920 screen.
            Assert.Equal(960, splash.height);
            Renderer plank = ((Renderer[])EngineHost.Get(Find<CameraRenderTextureSizeSync>(), "plankRenderers"))[5];
            // Plank renderer 5 samples that same texture as _SplashRenderTex.
            Assert.Same(splash, plank.material.GetTexture("_SplashRenderTex"));
        }

        [Fact]
        public void PlanksShrinkAndDarkenNearTheEndThenComeBackAtTheTop()
        {
            LevelController level = Play();
            Quiet(level);
            Plank plank = level.GetConveyorBeltControllers()[0].GetComponentsInChildren<Plank>().OrderBy(p => p.transform.position.y).First();
            float speed = level.GetConveyorBeltControllers()[0].MovementSpeed;

            // Planks move down at about the belt speed, so this is roughly the time the lowest
            // plank takes to travel from its y to -2.25.
            EngineHost.Run((plank.transform.position.y + 2.25f) / speed);
            Assert.InRange(plank.transform.localScale.y, 0.4f, 0.9f);
            Assert.InRange(plank.speedMultiplier, 0.4f, 0.95f);
            // Near the end the plank is between 0.4 and 0.9 of its height, slowed by its speed
            // multiplier and tinted darker.
            Assert.True(plank.spriteRenderer.color.r < 1f);

            EngineHost.Run(0.5f);
            Assert.True(plank.transform.position.y > 6f);
            Assert.Equal(Vector3.one, plank.transform.localScale);
            // Half a second later it has wrapped above y 6, with full scale and white color
            // restored.
            Assert.Equal(Color.white, plank.spriteRenderer.color);
        }

        [Fact]
        public void MaterialsScrollAndSplashParticlesRideTheirBelt()
        {
            LevelController level = Play();
            Quiet(level);
            Renderer belt = Named<Renderer>("BeltBackground");
            EngineHost.Run(1.5f);
            // After 1.5 seconds the background texture's offset w is -0.5, checked to one decimal
            // place.
            Assert.Equal(-0.5f, belt.material.GetVector("_MainTex_ST").w, 1);

            Hold(2);
            EngineHost.Run(0.5f);
            ProjectileController shot = Find<ProjectileController>();
            float offset = shot.GetComponent<SpriteRenderer>().material.GetVector("_OverlayMainTex_ST").w;
            EngineHost.Run(0.1f);
            // The projectile's overlay offset grows over the next 0.1 seconds, so its material
            // scrolls.
            Assert.True(shot.GetComponent<SpriteRenderer>().material.GetVector("_OverlayMainTex_ST").w > offset);

            VisualEffect splash = ((VisualEffect[])EngineHost.Get(JuicyManager<VisualEffectManager>.Instance, "visualEffectsToPreload"))[0].Play(new Vector3(Example.Scenes.LaneX[2], 1f, 0));
            EngineHost.Run(0.1f);
            ParticleSystem particles = splash.GetComponent<ParticleSystem>();
            // The buffer is sized from particleCount, so GetParticles fills every slot.
            ParticleSystem.Particle[] buffer = new ParticleSystem.Particle[particles.particleCount];
            particles.GetParticles(buffer);
            Assert.NotEmpty(buffer);
            // Every particle's vertical velocity equals minus lane 2's belt speed, so the splash
            // drifts with that belt.
            Assert.All(buffer, particle => Assert.Equal(-level.GetConveyorBeltControllers()[2].MovementSpeed, particle.velocity.y));
        }

        [Fact]
        public void GoldCoinFliesWithItsForceAndStopsOnContactOrBelowItsLimit()
        {
            Launch();
            GameObject coin = new GameObject("GoldCoin");
            coin.SetActive(false);
            Rigidbody2D body = coin.AddComponent<Rigidbody2D>();
            CircleCollider2D collider = coin.AddComponent<CircleCollider2D>();
            collider.isTrigger = true;
            GoldCoinController controller = coin.AddComponent<GoldCoinController>();
            EngineHost.Set(controller, "rigidBody2D", body);
            EngineHost.Set(controller, "coinCollider", collider);
            EngineHost.Set(controller, "coinRenderer", coin.AddComponent<SpriteRenderer>());
            foreach (string field in new[] { "trailPS1", "trailPS2", "glowPS" })
            {
                EngineHost.Set(controller, field, new GameObject(field).AddComponent<ParticleSystem>());
            }

            EngineHost.Set(controller, "limitPositionY", -1f);
            EngineHost.Set(coin.AddComponent<GoldCoinCollisionController>(), "goldCoinController", controller);
            coin.SetActive(true);
            // Before Play the body is kinematic.
            Assert.True(body.isKinematic);

            controller.Play(Vector2.zero, new Vector2(0, 300f));
            EngineHost.Run(0.2f);
            // An upward force of 300 lifts the coin above 0.5 within 0.2 seconds.
            Assert.True(body.position.y > 0.5f);
            EngineHost.Run(3f);
            Assert.True(body.isKinematic);
            // After 3 seconds it has fallen past limitPositionY -1 and stopped as kinematic, at
            // most 0.3 below the limit.
            Assert.InRange(body.position.y, -1.3f, -1f);

            // Collisions within layer 0 are enabled so that the coin's trigger can touch the wall.
            Physics2D.IgnoreLayerCollision(0, 0, false);
            controller.Play(Vector2.zero, Vector2.zero);
            GameObject wall = new GameObject("Wall");
            wall.AddComponent<BoxCollider2D>();
            EngineHost.Run(0.1f);
            Assert.True(body.isKinematic);
            // Touching the wall at the origin stops the coin and disables its collider.
            Assert.False(collider.enabled);
        }

        [Fact]
        public void ControlsTutorialShootsDemoShotsUntilTheFirstTouch()
        {
            LevelController level = Play();
            Quiet(level);
            Transform bullets = Named<Transform>("Bullets");
            EngineHost.Run(1f);
            Assert.Equal(3, bullets.childCount);
            float[] heights = Enumerable.Range(0, 3).Select(i => bullets.GetChild(i).position.y).ToArray();
            // The first two demo shots are 2.1 units apart, checked to one decimal place.
            Assert.Equal(0.35f * 6f, heights[0] - heights[1], 1);

            Hold(1);
            EngineHost.Frame();
            Assert.Null(Find<TutorialProjectileController>());
            // The first touch removes the demo shots and clears the tutorial flag.
            Assert.False(Stats.ShowControlsTutorial);

            Do("release");
            States.SwitchGameState(GameStateId.HOME);
            Do("tap PlayButton");
            // Starting a second game from the home screen does not bring the tutorial back.
            Assert.Null(Find<TutorialProjectileController>());
        }
    }
}
