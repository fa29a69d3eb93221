using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// A pooled effect played by a legacy Animation; it is alive while the animation plays.
    /// </summary>
    public class LegacyAnimationVisualEffect : VisualEffect
    {
        [SerializeField] private Animation vfxAnimation;

        public override void StartVfx()
        {
            gameObject.SetActive(true);
            vfxAnimation.Play();
        }

        public override void ClearVfx()
        {
            vfxAnimation.Stop();
        }

        public override bool IsAlive()
        {
            return vfxAnimation.isPlaying;
        }
    }
}
