/*
 * Pooled visual for one rainbow bomb. It toggles its renderers and plays its animation. It passes
 * trigger hits and its own Destroy back to the RainbowBombPowerUpController set on it, which
 * applies the damage and returns it to the pool.
 */
using UnityEngine;

namespace NordeTix
{
    public class RainbowBombAnimationController : MonoBehaviour
    {
        [SerializeField]
        private Animation bombAnimation;
        [SerializeField]
        private Renderer[] renderers;

        private RainbowBombPowerUpController rainbowBombPowerUpController;

        public void SetRainbowBombPowerUpController(RainbowBombPowerUpController rainbowBombPowerUpController)
        {
            this.rainbowBombPowerUpController = rainbowBombPowerUpController;
        }

        public void SetVisibility(bool enabled)
        {
            for (int i = 0; i < renderers.Length; i++)
            {
                renderers[i].enabled = enabled;
            }
        }

        public void Play()
        {
            bombAnimation.Play();
        }

        /// <summary>
        /// SetRainbowBombPowerUpController must be called before this and before
        /// OnTriggerEnter2DCustom, since both go through that reference.
        /// </summary>
        public void Destroy()
        {
            rainbowBombPowerUpController.Destroy(this);
        }

        public void OnTriggerEnter2DCustom(Collider2D collider)
        {
            rainbowBombPowerUpController.OnTriggerEnter2DCustom(collider);
        }
    }
}
