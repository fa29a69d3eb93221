/*
 * Picks a random plank sprite and a random shadow sprite in Awake. Below y -2.1 it squashes the
 * plank vertically, darkens it and lowers speedMultiplier, with the strongest effect at y -2.4 and
 * below. ResetAnimatedValues restores the default scale, colour and multiplier.
 */
using UnityEngine;
using System;

namespace NordeTix
/***************/
{
    public class Plank : MonoBehaviour
    /********************************/
    {
        #region VARIABLES
        /******************/

        private const float SCALE_START_WORLD_POSITION = -2.1f;

        public const float SCALE_END_WORLD_POSITION = -2.4f;


        [NonSerialized]
        public float speedMultiplier = 1f;


        public SpriteRenderer spriteRenderer;

        [SerializeField]
        private SpriteRenderer shadowSpriteRenderer;

        [SerializeField]
        private Sprite[] plankSpriteVariants;

        [SerializeField]
        private Sprite[] plankShadowSpriteVariants;
        #endregion  //VARIABLES


        #region UNITY METHODS
        /***********************/

        private void Awake()
        /*****************/
        {
            // Random.Range with int arguments excludes the upper bound, so the index always falls
            // within the array.
            spriteRenderer.sprite = plankSpriteVariants[UnityEngine.Random.Range(0, plankSpriteVariants.Length)];
            shadowSpriteRenderer.sprite = plankShadowSpriteVariants[UnityEngine.Random.Range(0, plankShadowSpriteVariants.Length)];
        }

        private void Update()
        /**************/
        {
            // Above the start height nothing is updated, so values set earlier stay until
            // ResetAnimatedValues runs.
            if(transform.position.y < SCALE_START_WORLD_POSITION)
            {
                // InverseLerp clamps its result: y -2.25 gives t 0.5, and any y at or below -2.4
                // gives 0.
                float t = Mathf.InverseLerp(SCALE_END_WORLD_POSITION, SCALE_START_WORLD_POSITION, transform.position.y);

                Vector3 scale = transform.localScale;
                // At t 0.5 the y scale is 0.625, speedMultiplier is 0.65 and the colour is grey at
                // 0.75.
                scale.y = Mathf.Lerp(0.25f, 1, t);
                transform.localScale = scale;

                speedMultiplier = Mathf.Lerp(0.3f, 1, t);

                spriteRenderer.color = Color.Lerp(Color.black, Color.white, Mathf.Lerp(0.5f, 1, t));
            }
        }
        #endregion  //UNITY METHODS

        #region PUBLIC METHODS
        /***********************/

        public void ResetAnimatedValues()
        /*****************************/
        {
            transform.localScale = Vector3.one;
            spriteRenderer.color = Color.white;

            speedMultiplier = 1;
        }
        #endregion  //PUBLIC METHODS
    }
}
