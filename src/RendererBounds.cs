/*
 * Holds a box that encloses every listed renderer; it changes only when Refresh is called, so
 * callers must refresh after the renderers move.
 */
using UnityEngine;

namespace NordeTix
{
    /// <summary>
    /// The bounds that enclose its renderers, recomputed on Refresh.
    /// </summary>
    public class RendererBounds : MonoBehaviour
    {
        [SerializeField] private Renderer[] renderers;

        public Bounds Bounds { get; private set; }

        public void Refresh()
        {
            // Starts as a zero-size box at this object's position, which is what an empty renderer
            // list yields.
            Bounds bounds = new Bounds(transform.position, Vector3.zero);
            for (int i = 0; i < renderers.Length; i++)
            {
                if (i == 0)
                {
                    // The first renderer replaces the starting box rather than being added to it,
                    // so this object's position is not pulled into the result.
                    bounds = renderers[i].bounds;
                }
                else
                {
                    bounds.Encapsulate(renderers[i].bounds);
                }
            }

            Bounds = bounds;
        }
    }
}
