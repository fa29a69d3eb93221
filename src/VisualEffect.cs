using NordeTix.Logic;
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// A pooled effect made of particle systems; it is alive while any of them is.
    /// </summary>
    public class VisualEffect : MonoBehaviour
    {
        [SerializeField] private ParticleSystem[] particleSystems;

        public int PrefabInstanceId { get; set; }

        /// <summary>
        /// Plays a pooled copy of this prefab at the position.
        /// </summary>
        public VisualEffect Play(Vector3 position)
        {
            return JuicyManager<VisualEffectManager>.Instance.PlayVisualEffect(this, position);
        }

        public virtual void StartVfx()
        {
            gameObject.SetActive(true);
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Play();
            }
        }

        public virtual void ResetVfx()
        {
            ClearVfx();
            gameObject.SetActive(false);
        }

        public virtual void ClearVfx()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                particleSystems[i].Stop();
                particleSystems[i].Clear();
            }
        }

        public virtual bool IsAlive()
        {
            for (int i = 0; i < particleSystems.Length; i++)
            {
                if (particleSystems[i].IsAlive())
                {
                    return true;
                }
            }

            return false;
        }
    }
}
