/*
 * Forwards 2D trigger entries on its object to the bomb animation controller, which relays them to
 * the power-up.
 */
using UnityEngine;

namespace NordeTix
{
    public class RainbowBombCollisionController : MonoBehaviour
    {
        [SerializeField]
        private RainbowBombAnimationController rainbowBombAnimationController;

        private void OnTriggerEnter2D(Collider2D collider)
        {
            rainbowBombAnimationController.OnTriggerEnter2DCustom(collider);
        }
    }
}
