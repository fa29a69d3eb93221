// Stand-in for the Unity engine's editor GUI (Event, GUI), analytics (Analytics.CustomEvent),
// leaderboard (Social.ReportScore) and web requests (UnityWebRequest over HTTP).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's IMGUI events, analytics, leaderboard and web requests: drawn textures are
    /// kept in a dictionary keyed by rect, score and analytics calls are logged and report success,
    /// and a web request runs as an HttpClient task whose completion its operation reports.
    /// </summary>
    public enum EventType
    {
        MouseDown, Repaint, Used
    }

    public class Event
    {
        public static Event current { get; set; } = new Event();

        public EventType type { get; set; } = EventType.Repaint;

        public Vector2 mousePosition { get; set; }

        public void Use()
        {
            type = EventType.Used;
        }
    }

    public static class GUI
    {
        public static bool changed { get; set; }

        /// <summary>The texture last drawn in each rect, kept as data.</summary>
        public static Dictionary<Rect, Texture> drawn { get; } = new Dictionary<Rect, Texture>();

        public static void DrawTexture(Rect position, Texture image)
        {
            drawn[position] = image;
        }
    }

    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log($"Social: score {score} reported to {board}");
            callback?.Invoke(true);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? string.Empty : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
            Debug.Log($"Analytics: {customEventName} {{{data}}}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;

        public override bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();
        private readonly string url;

        private UnityWebRequest(string url)
        {
            this.url = url;
        }

        public int timeout { get; set; }

        public string error { get; private set; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            return new UnityWebRequestAsyncOperation { task = Send() };
        }

        private async Task Send()
        {
            try
            {
                using var cancel = new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 30));
                HttpResponseMessage response = await Client.GetAsync(url, cancel.Token);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = "HTTP/1.1 " + (int)response.StatusCode;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        /// <summary>
        /// Empty here; Unity's Dispose releases the request's native resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
