using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// One paint shot: flies on the fixed step and goes back to its generator when it leaves the
    /// top of the screen or hits an item.
    /// </summary>
    public class ProjectileController : MonoBehaviour
    {
        [SerializeField] private SpriteRenderer spriteRenderer;
        [SerializeField] private ProjectileCollisionController projectileCollisionController;
        [SerializeField] private VisualEffect splashVfx;
        [SerializeField] private DamageSourceType damageSourceType = DamageSourceType.Paintball;
        [SerializeField] private float screenTopPositionY = 7f;

        private ProjectileGenerator projectileGenerator;
        private Vector3 direction;
        private float speed;
        private float damage;
        private Color splashColor = Color.white;

        public float Damage => damage;

        public DamageSourceType DamageSourceType => damageSourceType;

        public Color SplashColor => splashColor;

        public void SetProjectileGenerator(ProjectileGenerator projectileGenerator)
        {
            this.projectileGenerator = projectileGenerator;
        }

        /// <summary>
        /// Also readies its collision controller, since pooled shots are reused.
        /// </summary>
        public void SetParameters(Vector3 position, Vector3 direction, float speed, float damage)
        {
            transform.position = position;
            this.direction = direction;
            this.speed = speed;
            this.damage = damage;
            projectileCollisionController.SetProjectileController(this);
            projectileCollisionController.OnReset();
        }

        public void SetSplashColor(Color color)
        {
            splashColor = color;
        }

        public void SetSprite(Sprite sprite)
        {
            spriteRenderer.sprite = sprite;
        }

        public void UpdateProjectile()
        {
            transform.position += direction * speed * Time.fixedDeltaTime;
            if (transform.position.y > screenTopPositionY)
            {
                projectileGenerator.DestroyProjectile(this);
            }
        }

        /// <summary>
        /// Splashes in its colour where it hit, then goes back to its generator.
        /// </summary>
        public void OnHit(ConveyorBeltItem item)
        {
            VisualEffect splash = splashVfx.Play(transform.position);
            foreach (ParticleSystem particleSystem in splash.GetComponentsInChildren<ParticleSystem>())
            {
                var main = particleSystem.main;
                main.startColor = splashColor;
            }

            projectileGenerator.DestroyProjectile(this);
        }
    }
}
