/*
 * Creates a half-resolution render texture at startup and makes the splash camera draw into it. It
 * then assigns that texture to every plank renderer's material under the _SplashRenderTex
 * property, so the planks can sample what that camera sees. The size is read from the screen once,
 * in Awake.
 */
using UnityEngine;

namespace NordeTix
/***************/
{
    public class CameraRenderTextureSizeSync : MonoBehaviour
    /***********************************************/
    {
        [SerializeField]
        private Camera splashCamera;

        [SerializeField]
        private Renderer[] plankRenderers;


        private RenderTexture   renderTexture;
        private int splashRenderTexID = -1;


        #region UNITY METHODS
        /**********************/

        void Awake()
        /*********/
        {
            splashRenderTexID = Shader.PropertyToID("_SplashRenderTex");

            // Each screen dimension is halved, so 1080x1920 gives 540x960; the depth buffer bit
            // count is 0.
            renderTexture = new RenderTexture(Screen.width / 2, Screen.height / 2, 0, RenderTextureFormat.ARGB32, RenderTextureReadWrite.sRGB);
            renderTexture.name = "Splash Render Texture";
            renderTexture.Create();
            splashCamera.targetTexture = renderTexture;

            for (int i = 0; i < plankRenderers.Length; ++i)
            {
                // Reading .material gives each renderer its own material instance, and the texture
                // is set on each of those instances.
                plankRenderers[i].material.SetTexture(splashRenderTexID, renderTexture);
            }
        }
        #endregion  //UNITY METHODS
    }
}
