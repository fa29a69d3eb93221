/*
 * Drives the loading screen. Awake starts a location query coroutine, and Update waits ten frames
 * before starting the asynchronous load of the Main scene while rotating the spinner every frame.
 */
using NordeTix.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace NordeTix
{
    public class LoadingScreenController : MonoBehaviour
    {
        [SerializeField]
        private GameObject spinningLoadingImage;

        private AsyncOperation asyncOperation;
        private bool loading;
        private int framesDelay = 10;
        
        private void Awake()
        {
            StartCoroutine(IPLocation.QueryLocation(1));
        }

        private void Update()
        {
            // The counter keeps decreasing past zero, so the equality check and the loading flag
            // together start the load only once.
            framesDelay--;
        
            if (framesDelay == 0)
            {
                if (!loading)
                {
                    asyncOperation = SceneManager.LoadSceneAsync("Main");
                    loading = true;
                }
            }
        
            if (asyncOperation != null)
            {
                if (asyncOperation.isDone)
                {
                    asyncOperation.allowSceneActivation = true;
                }
            }
        
            // The rotation is scaled by Time.deltaTime, so the spinner turns 100 degrees per
            // second regardless of frame rate.
            spinningLoadingImage.transform.Rotate(Vector3.back * Time.deltaTime * 100f);
        }
    }
}
