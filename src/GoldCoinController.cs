/*
 * Drives a physics-based coin effect. Play detaches the coin, places it, makes its body dynamic,
 * applies a force and starts its two trails. Stop makes the body kinematic, zeroes its motion,
 * hides it and stops the trails. Stop runs in Awake so the coin starts hidden, and Update stops a
 * flying coin once it falls to limitPositionY.
 */
using UnityEngine;

namespace NordeTix
/***************/
{
    public class GoldCoinController : MonoBehaviour
    /********************************************/
    {
        #region VARIABLES
        /******************/

        [SerializeField]
        private Rigidbody2D rigidBody2D;

        [SerializeField]
        private Collider2D coinCollider;

        [SerializeField]
        private Renderer coinRenderer;

        [SerializeField]
        private ParticleSystem trailPS1;

        [SerializeField]
        private ParticleSystem trailPS2;

        [SerializeField]
        private ParticleSystem glowPS;


        [SerializeField]
        private float limitPositionY;
        #endregion  //VARIABLES


        #region PUBLIC METHODS
        /***********************/

        public void EmitGlow()
        /*******************/
        {
            glowPS.Emit(1);
        }

        public void Play(Vector2 position, Vector2 force)
        /**********************************************/
        {
            //Activate
            transform.SetParent(null);

            rigidBody2D.isKinematic = false;
            coinCollider.enabled = true;

            // The body and the transform are both placed at the start position before the force is
            // applied.
            rigidBody2D.position = position;
            transform.position = position;
            // AddForce uses the default force mode, so the resulting speed depends on the body's
            // mass.
            rigidBody2D.AddForce(force);

            coinRenderer.enabled = true;

            trailPS1.Play();
            trailPS2.Play();
        }

        public void Stop()
        /**************/
        {
            //Deactivate
            rigidBody2D.isKinematic = true;
            coinCollider.enabled = false;
            coinRenderer.enabled = false;

            // Zeroing the velocities means the next Play starts with only its own force acting on
            // the coin.
            rigidBody2D.velocity = Vector2.zero;
            rigidBody2D.angularVelocity = 0f;

            trailPS1.Stop();
            trailPS2.Stop();
        }
        #endregion  //PUBLIC METHODS


        #region UNITY METHODS
        /**********************/

        private void Awake()
        /*****************/
        {
            Stop();
        }

        void Update()
        /***********/
        {
            // isKinematic serves as the flying flag: Play clears it and Stop sets it.
            if (!rigidBody2D.isKinematic)
            {
                if (rigidBody2D.position.y <= limitPositionY)
                {
                    Stop();
                }
            }
        }
        #endregion  //UNITY METHODS
    }
}
