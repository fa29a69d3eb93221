using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

namespace NordeTix.Utils
{
    /// <summary>
    /// Asks a location service where the device is and keeps the answer; with no answer the
    /// location stays unknown.
    /// </summary>
    public static class IPLocation
    {
        /// <summary>
        /// The location service's address, a setting.
        /// </summary>
        public static string ServiceUrl = "https://ipapi.co/country/";

        public static string Location { get; private set; }

        public static IEnumerator QueryLocation(int timeoutInSeconds)
        {
            using (UnityWebRequest request = UnityWebRequest.Get(ServiceUrl))
            {
                request.timeout = timeoutInSeconds;
                yield return request.SendWebRequest();

                if (string.IsNullOrEmpty(request.error))
                {
                    Location = request.downloadHandler.text.Trim();
                }

                Debug.Log("IPLocation: QueryLocation() location=" + (Location ?? "unknown"));
            }
        }
    }
}
