/*
 * Shakes the camera by offsetting it from the position recorded in Awake, driven by x and y curves
 * that the shared animator manager plays for the configured length. Shake starts at once, or after
 * a delay through a coroutine. Each animation step scales the curve outputs by intensity, and the
 * final step puts the camera back at its recorded position.
 */
using System.Collections;
using UnityEngine;

using NordeTix.Logic;

namespace NordeTix
/***************/
{
    public class CameraShakeController : MonoBehaviour
    /***********************************************/
    {
        #region VARIABLES
        /******************/

        private Camera targetCamera;

        public float length;
        public float intensity;

        [SerializeField]
        private AnimationCurve xAnimationCurve;

        [SerializeField]
        private AnimationCurve yAnimationCurve;

        private Vector3 initialCameraPosition;
        #endregion  //VARIABLES

        #region UNITY METHODS
        /**********************/

        void Awake()
        /*********/
        {
            targetCamera = GetComponent<Camera>();
            // The rest position is captured only once, so any shake moves the camera relative to
            // this Awake-time position and restores it there.
            initialCameraPosition = targetCamera.transform.position;
        }
        #endregion


        public void Shake(float delay = 0.0f)
        {
            if (delay > 0)
            {
                StartCoroutine(ShakeWithDelay(delay));
            }
            else
            {
                JuicyManager<AcAnimatorManager>.Instance.FireAndForget(OnShakeAnimationUpdateStep, length, xAnimationCurve, yAnimationCurve);
            }
        }

        private IEnumerator ShakeWithDelay(float delay)
        {
            yield return new WaitForSeconds(delay);

            JuicyManager<AcAnimatorManager>.Instance.FireAndForget(OnShakeAnimationUpdateStep, length, xAnimationCurve, yAnimationCurve);
        }

        /// <summary>
        /// A step with result {0.2, -0.1} and intensity 0.5 moves the camera by (0.1, -0.05) from
        /// rest; z stays at the rest value.
        /// </summary>
        private void OnShakeAnimationUpdateStep(float[] result, float normalizedAnimationTime)
        {
            targetCamera.transform.position = initialCameraPosition + new Vector3(result[0], result[1], 0) * intensity;

            // This is an exact equality test, so the reset runs only on a step that reports a
            // normalized time of exactly 1.
            if (normalizedAnimationTime == 1f)
            {
                targetCamera.transform.position = initialCameraPosition;
            }
        }
    }
}
