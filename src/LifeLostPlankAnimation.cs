/*
 * Tints a set of plank materials from colorFrom toward colorTo after StartAnimation is called.
 * Update advances a timer from 0 at speed per second, maps it through the curve, and writes the
 * blended colour to _TintColor on every plank material. Once the timer reaches 1 the updates stop
 * and the last colour stays. ResetAnimation ends the animation and restores colorFrom.
 */
using UnityEngine;

namespace NordeTix
/***************/
{
    public class LifeLostPlankAnimation : MonoBehaviour
    /************************************************/
    {
        #region VARIABLES
        /******************/

        [SerializeField]
        private Renderer[] plankRenderers;

        [SerializeField]
        private AnimationCurve animationCurve;

        [SerializeField]
        private Color colorFrom = Color.red;

        [SerializeField]
        private Color colorTo = Color.red;

        [SerializeField]
        private float speed = 1f;

        private int     tintColorID = -1;
        /// <summary>
        /// A value of 1 means idle; StartAnimation sets it to 0.
        /// </summary>
        private float       timer = 1f;
        #endregion      //VARIABLES

        #region PUBLIC METHODS
        /***********************/

        public void StartAnimation()
        /*************************/
        {
            timer = 0f;
        }

        public void ResetAnimation()
        /*************************/
        {
            timer = 1f;
            SetColor(colorFrom);
        }
        #endregion  //PUBLIC METHODS

        #region UNITY METHODS
        /************************/

        void Awake()
        /***************/
        {
            tintColorID = Shader.PropertyToID("_TintColor");
            ResetAnimation();
        }

        void Update()
        /*************/
        {
            if (timer < 1f)
            {
                // With speed 2 the animation takes 0.5 s; the last step can push the timer
                // slightly past 1 before the curve is evaluated.
                timer += Time.deltaTime * speed;
                float t = animationCurve.Evaluate(timer);
                // The curve output is the blend factor, so a curve that returns to 0 at time 1
                // ends on colorFrom.
                SetColor(Color.Lerp(colorFrom, colorTo, t));
            }
        }
        #endregion  //UNITY METHODS

        #region PRIVATE METHODS
        /**************************/
        
        private void SetColor(Color color)
        /*******************************/
        {
            for (int i = 0; i < plankRenderers.Length; ++i)
            {
                plankRenderers[i].material.SetColor(tintColorID, color);
            }
        }
        #endregion    //PRIVATE METHODS
    }
}
