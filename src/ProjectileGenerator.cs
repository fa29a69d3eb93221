/*
 * Spawns, updates and recycles projectiles from a pool built in Awake, which must run before any
 * other call. SpawnProjectile pulls a projectile, links it back to this generator and sets its
 * motion and damage; when splash colors are defined, it also gets the color and sprite of the
 * current variant. OnFixedUpdate updates every active projectile, and DestroyProjectile or Reset
 * put them back.
 */
using NordeTix.Logic;
using System.Collections.Generic;
using UnityEngine;

namespace NordeTix
{
	public class ProjectileGenerator : MonoBehaviour
	{
		[SerializeField]
		private int poolSize = 20;

		[SerializeField]
		private ProjectileController projectileControllerPrefab;

		[SerializeField]
		private Color[] projectileSplashColors;

		[SerializeField]
		private Sprite[] projectileSprites;

		private UnityObjectPool<ProjectileController> projectilePool;

		private int projectileVariantIndex = 0;

		public void OnFixedUpdate() {
			List<ProjectileController> projectileControllers = projectilePool.GetActiveObjects();
			// Walking from the end keeps the indices valid if an update returns a projectile to
			// the pool and that shrinks the active list.
			for (int i = projectileControllers.Count - 1; i >= 0; i--) {
				projectileControllers[i].UpdateProjectile();
			}
		}

		public bool SplashColorsDefined() {
			return projectileSplashColors != null && projectileSplashColors.Length > 0;
		}
		
		public void Reset()
		{
			List<ProjectileController> projectileControllers = projectilePool.GetActiveObjects();
			for (int i = projectileControllers.Count - 1; i >= 0; i--) {
				DestroyProjectile(projectileControllers[i]);
			}
		}

		public ProjectileController SpawnProjectile(Vector3 position, Vector3 direction, float speed, float damage, bool increaseVariantIndex=true) {
			ProjectileController projectileController = projectilePool.Pull(true);
			projectileController.SetProjectileGenerator(this);
			projectileController.SetParameters(position, direction, speed, damage);
			// The index advances before use and wraps, so with 3 colors, spawns get variants 1, 2,
			// 0, 1 and so on; passing false for increaseVariantIndex repeats the last one.
			// projectileSprites needs an entry for each color index.
			if (projectileSplashColors != null && projectileSplashColors.Length > 0) {
				if (increaseVariantIndex) {
					projectileVariantIndex++;
					projectileVariantIndex = projectileVariantIndex % projectileSplashColors.Length;
				}
				projectileController.SetSplashColor(projectileSplashColors[projectileVariantIndex]);
				projectileController.SetSprite(projectileSprites[projectileVariantIndex]);
			}
			return projectileController;
		}

		public void DestroyProjectile(ProjectileController projectileController) {
			projectilePool.Put(projectileController);
		}

		private void Awake() {
			projectilePool = new UnityObjectPool<ProjectileController>(transform, projectileControllerPrefab, poolSize, true);
		}
	}
}
