// Stand-in for the Unity engine's runtime services: Time, Input, Screen, Application, Debug,
// Resources, QualitySettings, JsonUtility and SceneManager, driven by EngineHost.
using System;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's runtime statics: the internal BeginFrame and reset methods advance or clear
    /// the clock and the mouse state, and Debug calls pass through Application.Log to the console
    /// and to logMessageReceived subscribers.
    /// </summary>
    public static class Time
    {
        private static float frameDeltaTime;
        internal static bool inFixedStep;

        public static float time { get; private set; }

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;

        internal static void BeginFrame(float realDelta)
        {
            unscaledDeltaTime = realDelta;
            unscaledTime += realDelta;
            frameDeltaTime = realDelta * timeScale;
            time += frameDeltaTime;
        }

        internal static void ResetClock()
        {
            time = unscaledTime = unscaledDeltaTime = frameDeltaTime = 0;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public static class Input
    {
        private static bool held;
        private static bool pendingDown;
        private static bool pendingUp;
        private static bool up;

        public static Vector3 mousePosition { get; set; }

        /// <summary>
        /// Only button 0 is ever reported here; Unity also reports the right and middle buttons, 1
        /// and 2.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;

        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        internal static void Press(Vector3 position)
        {
            mousePosition = position;
            pendingDown = true;
        }

        internal static void Release()
        {
            pendingUp = true;
        }

        internal static void BeginFrame()
        {
            up = pendingUp && (held || pendingDown);
            held = (held || pendingDown) && !pendingUp;
            pendingDown = pendingUp = false;
        }

        internal static void ResetInput()
        {
            held = up = pendingDown = pendingUp = false;
            mousePosition = Vector3.zero;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 unless set internally, while Unity reports the real screen size.
        /// </summary>
        public static int width { get; internal set; } = 1080;

        public static int height { get; internal set; } = 1920;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English,
        Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian,
        Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian,
        SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese,
        ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum LogType
    {
        Assert, Log, Exception
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Always false in this stub; Unity returns true when running inside the editor.
        /// </summary>
        public static bool isEditor => false;

        public static string persistentDataPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "data");

        /// <summary>The machine's UI language, by its English name; Unknown when the engine has no such value.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string name = new CultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName;
                return Enum.TryParse(name, out SystemLanguage language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void Quit()
        {
            EngineHost.Quit();
        }

        internal static void ResetLog()
        {
            logMessageReceived = null;
        }

        internal static void Log(string message, string stackTrace, LogType type)
        {
            Console.WriteLine(type == LogType.Log ? message : type + ": " + message);
            logMessageReceived?.Invoke(message, stackTrace, type);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Application.Log(message?.ToString(), string.Empty, LogType.Log);
        }

        public static void LogException(Exception exception)
        {
            Application.Log(exception.GetType().Name + ": " + exception.Message, exception.StackTrace, LogType.Exception);
        }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public class TextAsset : Object
    {
        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; }
    }

    public static class Resources
    {
        /// <summary>What the host registered under the path, else a text file under the game's Resources folder.</summary>
        public static Object Load(string path)
        {
            if (EngineHost.resources.TryGetValue(path, out Object asset))
            {
                return asset;
            }

            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            Object asset = Load(path);
            if (asset is GameObject gameObject && typeof(Component).IsAssignableFrom(typeof(T)))
            {
                return gameObject.GetComponent<T>();
            }

            return asset as T;
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields also writes public properties and skips private
        /// [SerializeField] fields, whereas Unity's JsonUtility serializes public and
        /// [SerializeField] fields and no properties.
        /// </summary>
        private static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), Options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, Options);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Builds the scene registered under the name at the end of the frame.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return EngineHost.LoadSceneAsync(sceneName);
        }
    }
}
