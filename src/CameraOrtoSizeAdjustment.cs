/*
 * Sets the attached camera's orthographic size every frame from the screen's width-to-height ratio
 * by evaluating an animation curve at that ratio. The curve is rebuilt from four inspector values,
 * one per reference ratio, when the inspector button calls RefreshCurve. Until that button is
 * pressed, Awake and Update evaluate whatever curve was serialized.
 */
using UnityEngine;
using Sirenix.OdinInspector;

namespace NordeTix
/***************/
{
    public class CameraOrtoSizeAdjustment : MonoBehaviour
    /***********************************************/
    {
        [InlineButton("RefreshCurve", "Apply values")]
        public AnimationCurve ortoSizeAc; 
        [Title("Settings")]
        [SerializeField, LabelText("9 : 19.5")]
        private float cameraOrtoSizeAt_9_195   = 5.0f;

        [SerializeField, LabelText("9 : 16"  )]
        private float cameraOrtoSizeAt_9_16    = 5.0f;

        [SerializeField, LabelText("3 : 4"   )]
        private float cameraOrtoSizeAt_3_4     = 5.0f;

        [SerializeField, LabelText("4 : 5"   )]
        private float cameraOrtoSizeAt_4_5     = 5.0f;

        private Camera targetCamera;
        /// <summary>
        /// Replaces the curve with four keys whose times are portrait width-over-height ratios:
        /// 9/19.5 ≈ 0.46, 9/16 = 0.5625, 0.75 and 0.8. A ratio that falls between two keys gets a
        /// size interpolated by the curve.
        /// </summary>
        private void RefreshCurve(){
            ortoSizeAc = new AnimationCurve();
            ortoSizeAc.AddKey(9.0f / 19.5f, cameraOrtoSizeAt_9_195);
            ortoSizeAc.AddKey(9.0f / 16.0f, cameraOrtoSizeAt_9_16);
            ortoSizeAc.AddKey(3.0f / 4.0f, cameraOrtoSizeAt_3_4);
            ortoSizeAc.AddKey(4.0f / 5.0f, cameraOrtoSizeAt_4_5);
        }
        #region UNITY METHODS
        /**********************/

        private void Awake()
        /*****************/
        {
            targetCamera = GetComponent<Camera>();
            AdjustOrtoSize();
        }

        private void Update()
        /*************/
        {
            AdjustOrtoSize();
        }
        #endregion  //UNITY METHODS


        #region PRIVATE METHODS
        /************************/

        private void AdjustOrtoSize()
        /*************************/
        {
            // Runs in Awake and again in every Update, so a resize or orientation change is picked
            // up on the next frame. A 1080x1920 screen gives 0.5625 and lands exactly on the 9:16
            // key.
            targetCamera.orthographicSize = ortoSizeAc.Evaluate(GetAspectRatio());
        }

        private float GetAspectRatio()
        {
            // The cast to float comes before the division, so the ratio is not truncated by
            // integer division.
            return (float)Screen.width / Screen.height;
        }
        #endregion  //PRIVATE METHODS
    }
}
