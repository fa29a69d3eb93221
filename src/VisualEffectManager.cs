/*
 * Pools VisualEffect copies per source prefab, keyed by the prefab's instance ID. PlayVisualEffect
 * takes a pooled copy or instantiates a new one, places and starts it, and tracks it as playing.
 * OnUpdate periodically returns effects that are no longer alive to the pool, and Clear returns
 * every playing effect at once. Each copy is parented under this manager and stores its prefab's
 * ID so that AddToPool knows which list it belongs to.
 */
namespace NordeTix
{
	using System.Collections.Generic;
	using Logic;

	using UnityEngine;

	public class VisualEffectManager : JuicyManager<VisualEffectManager>
	{
		[SerializeField]
		private VisualEffect[] visualEffectsToPreload;

		/// <summary>
		/// Paired with visualEffectsToPreload by index: entry i is how many copies of prefab i to
		/// create, so this array needs at least as many entries.
		/// </summary>
		[SerializeField]
		private int[] visualEffectsToPreloadCount;
		
		private List<VisualEffect> playingVisualEffects;
		
		/// <summary>
		/// Keyed by the source prefab's GetInstanceID, not the copy's; each list holds idle copies
		/// ready for reuse.
		/// </summary>
		private Dictionary<int, List<VisualEffect>> visualEffectPool;

		private const float UPDATE_FREQUENCY = 0.25f;

		private float updateTimer;

		public override void OnCreate()
		{
			base.OnCreate();

			this.playingVisualEffects = new List<VisualEffect>(128);
			this.visualEffectPool = new Dictionary<int, List<VisualEffect>>(128);
			this.updateTimer = UPDATE_FREQUENCY;
			this.PreloadVisualEffects();
		}

		private void PreloadVisualEffects()
		{
			for (int i = 0; i < this.visualEffectsToPreload.Length; i++)
			{
				for (int j = 0; j < this.visualEffectsToPreloadCount[i]; j++)
				{
					// The list is created before the first copy so that AddToPool can index into
					// it; later iterations find it already present.
					if (!this.visualEffectPool.ContainsKey(this.visualEffectsToPreload[i].GetInstanceID()))
					{
						this.visualEffectPool.Add(this.visualEffectsToPreload[i].GetInstanceID(), new List<VisualEffect>(64));
					}

					this.AddToPool(this.InstantiateVisualEffect(this.visualEffectsToPreload[i]));
				}
			}
		}

		private void InternalPlayVisualEffect(VisualEffect visualEffect, Vector3 position)
		{
			this.playingVisualEffects.Add(visualEffect);
			visualEffect.transform.position = position;
			visualEffect.StartVfx();
		}

		private VisualEffect InstantiateVisualEffect(VisualEffect visualEffect)
		{
			VisualEffect newVisualEffect = Instantiate(visualEffect);
			// The copy's own instance ID differs from the prefab's, so the prefab ID is stored on
			// the copy to match the pool key later.
			newVisualEffect.PrefabInstanceId = visualEffect.GetInstanceID();
			newVisualEffect.transform.SetParent(this.transform, false);

			return newVisualEffect;
		}

		private void AddToPool(VisualEffect visualEffect)
		{
			// Each copy is reset before it is stored, so a copy taken from the pool starts out
			// idle.
			visualEffect.ResetVfx();
			this.visualEffectPool[visualEffect.PrefabInstanceId].Add(visualEffect);
		}

		public VisualEffect PlayVisualEffect(VisualEffect visualEffect, Vector3 position)
		{
			VisualEffect newVisualEffect;
			List<VisualEffect> visualEffectList;
			bool foundVisualEffectList = this.visualEffectPool.TryGetValue(visualEffect.GetInstanceID(), out visualEffectList);
			if (foundVisualEffectList)
			{
				if (visualEffectList.Count > 0)
				{
					// Taking from the end of the list avoids shifting the remaining elements.
					newVisualEffect = visualEffectList[visualEffectList.Count - 1];
					visualEffectList.RemoveAt(visualEffectList.Count - 1);
				}
				else
				{
					newVisualEffect = this.InstantiateVisualEffect(visualEffect);
				}
			}
			else
			{
				// For a prefab seen for the first time, its list is created now so the new copy
				// can be pooled when it finishes.
				this.visualEffectPool.Add(visualEffect.GetInstanceID(), new List<VisualEffect>(64));
				newVisualEffect = this.InstantiateVisualEffect(visualEffect);
			}

			this.InternalPlayVisualEffect(newVisualEffect, position);
			return newVisualEffect;
		}

		public void Clear()
		{
			// Iterating backwards keeps RemoveAt from skipping entries; each effect is cleared and
			// then reset by AddToPool.
			for (int i = this.playingVisualEffects.Count - 1; i >= 0; i--)
			{
				this.playingVisualEffects[i].ClearVfx();
				this.AddToPool(this.playingVisualEffects[i]);
				this.playingVisualEffects.RemoveAt(i);
			}
		}

		public override void OnUpdate()
		{
			// Liveness checks run every UPDATE_FREQUENCY seconds of scaled time, so they stop
			// while Time.timeScale is 0; at 60 fps that is about every 15 frames.
			this.updateTimer -= Time.deltaTime;
			if (this.updateTimer <= 0.0f)
			{
				this.updateTimer = UPDATE_FREQUENCY;

				for (int i = 0; i < this.playingVisualEffects.Count; i++)
				{
					if (!this.playingVisualEffects[i].IsAlive())
					{
						this.AddToPool(this.playingVisualEffects[i]);
						this.playingVisualEffects.RemoveAt(i);
						// Decrementing i keeps the index on the element that shifted into the
						// removed slot.
						i--;
					}
				}
			}
		}
	}
}
