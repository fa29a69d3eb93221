/*
 * Scrolls the Y offset of an overlay texture on the projectile's material every frame while
 * keeping the serialized tiling, wrapping the offset back to 0 once it passes 1.
 */
using UnityEngine;

namespace NordeTix
{
    public class ProjectileRefractionController : MonoBehaviour
    {
        [SerializeField]
        private Renderer projectileRenderer;

        [SerializeField]
        private Vector2 tiling;

        [SerializeField]
        private float offsetSpeed;

        private Vector2 offset;

        private int tilingOffsetID = -1;

        private void Awake()
        {
            tilingOffsetID = Shader.PropertyToID("_OverlayMainTex_ST");
            offset = Vector2.zero;
        }

        private void Update()
        {
            // Only the step is taken modulo 1, and the check below does the wrap: 0.95 plus a step
            // of 0.1 gives 1.05, which then becomes 0.
            offset.y += offsetSpeed * Time.deltaTime % 1f;

            if (offset.y > 1f)
            {
                offset.y = 0f;
            }

            projectileRenderer.material.SetVector(tilingOffsetID, new Vector4(tiling.x, tiling.y, offset.x, offset.y));
        }
    }
}
