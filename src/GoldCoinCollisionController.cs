/*
 * Forwards any 2D trigger entry on this object to its GoldCoinController, which stops the coin and
 * emits one glow particle, whichever collider was entered.
 */
using UnityEngine;

namespace NordeTix
/***************/
{
    public class GoldCoinCollisionController : MonoBehaviour
    /****************************************************/
    {
        [SerializeField]
        private GoldCoinController goldCoinController;


        private void OnTriggerEnter2D(Collider2D collider)
        {
            goldCoinController.Stop();
            goldCoinController.EmitGlow();
        }
    }
}
