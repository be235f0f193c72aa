// Stand-in for Unity's static services: Time, Application, Screen, SystemInfo, Debug, Resources,
// SceneManager. Plain values that the host may set; no platform behind them.
using System;
using System.IO;

namespace UnityEngine
{
    public static partial class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedTime { get; private set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float realtimeSinceStartup { get; private set; }
        /// <summary>
        /// Same as time here and never reset by a scene load, unlike Unity, which counts from the
        /// latest level load.
        /// </summary>
        public static float timeSinceLevelLoad { get { return time; } }
        public static int frameCount { get; private set; }

        private static float s_fFrameDelta;

        internal static void Reset()
        {
            time = 0f;
            deltaTime = 0f;
            unscaledTime = 0f;
            unscaledDeltaTime = 0f;
            fixedTime = 0f;
            realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void BeginFrame(float fDelta)
        {
            frameCount++;
            unscaledDeltaTime = fDelta;
            unscaledTime += fDelta;
            realtimeSinceStartup += fDelta;
            s_fFrameDelta = fDelta * timeScale;
            deltaTime = s_fFrameDelta;
            time += s_fFrameDelta;
        }

        internal static void BeginFixed()
        {
            fixedTime += fixedDeltaTime;
            deltaTime = fixedDeltaTime;
        }

        internal static void EndFixed()
        {
            deltaTime = s_fFrameDelta;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16,
        WebGLPlayer = 17
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool isPlaying = true;
        public static bool isEditor = false;
        public static bool isMobilePlatform = true;
        /// <summary>
        /// Android is only the starting value, whatever machine runs this, while Unity reports the
        /// platform actually running.
        /// </summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static int targetFrameRate = -1;
        public static string version = "1.0";
        public static string bundleIdentifier = "";
        public static string identifier { get { return bundleIdentifier; } }
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isQuitting { get; private set; }

        /// <summary>The last URL the game asked to open (there is no browser here).</summary>
        public static string lastOpenedURL { get; private set; }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineHost.PersistentDataPath);
                return EngineHost.PersistentDataPath;
            }
        }

        public static string temporaryCachePath
        {
            get { return Path.GetTempPath(); }
        }

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static string streamingAssetsPath
        {
            // This stub returns the Resources folder, while Unity gives a separate StreamingAssets
            // folder.
            get { return EngineHost.ResourcesPath; }
        }

        public static string loadedLevelName
        {
            get { return SceneManagement.SceneManager.s_sLoaded; }
        }

        public static int loadedLevel
        {
            get { return EngineHost.SceneIndex(loadedLevelName); }
        }

        public static void LoadLevel(string name)
        {
            SceneManagement.SceneManager.LoadScene(name);
        }

        public static void OpenURL(string url)
        {
            lastOpenedURL = url;
            Debug.Log("[Application] OpenURL " + url);
        }

        /// <summary>
        /// Only sets isQuitting and logs a line, so the program keeps running, unlike Unity in a
        /// player build, which exits.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            Debug.Log("[Application] Quit");
        }

        internal static void Log(string sCondition, string sStack, LogType eType)
        {
            LogCallback dCallback = logMessageReceived;
            if (dCallback != null)
            {
                dCallback(sCondition, sStack, eType);
            }
        }
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14,
        German = 15,
        Italian = 21,
        Japanese = 22,
        Portuguese = 28,
        Russian = 30,
        Spanish = 34,
        Unknown = 42
    }

    public static partial class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static float dpi = 160f;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static bool fullScreen = true;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static partial class SystemInfo
    {
        /// <summary>
        /// One fixed value on every machine in this stub, unlike Unity, which gives an identifier
        /// for the device.
        /// </summary>
        public static string deviceUniqueIdentifier = "host-device";
        public static string deviceModel = "Host";
        public static string deviceName = "Host";
        public static string operatingSystem = Environment.OSVersion.ToString();
        public static string graphicsDeviceName = "None";
        public static string graphicsDeviceVendor = "None";
        public static int systemMemorySize = 4096;
    }

    public static partial class Debug
    {
        public static bool isDebugBuild = true;

        public static void Log(object message) { Write(message, LogType.Log); }
        /// <summary>
        /// The context is ignored here, while Unity uses it to highlight the object in the editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(message, LogType.Log); }
        public static void LogWarning(object message) { Write(message, LogType.Warning); }
        public static void LogWarning(object message, Object context) { Write(message, LogType.Warning); }
        public static void LogError(object message) { Write(message, LogType.Error); }
        public static void LogError(object message, Object context) { Write(message, LogType.Error); }
        public static void LogException(Exception exception) { Write(exception, LogType.Exception); }
        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Log); }
        public static void LogWarningFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Warning); }
        public static void LogErrorFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Error); }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write("Assertion failed", LogType.Assert);
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(message, LogType.Assert);
            }
        }

        /// <summary>
        /// These draw nothing here, while Unity shows them in the editor's Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        private static void Write(object pMessage, LogType eType)
        {
            string sText = pMessage == null ? "Null" : pMessage.ToString();
            string sStack = pMessage is Exception e ? e.StackTrace ?? "" : "";
            if (!Quiet)
            {
                TextWriter pOut = eType == LogType.Log ? Console.Out : Console.Error;
                pOut.WriteLine((eType == LogType.Log ? "" : eType + ": ") + sText);
            }
            Application.Log(sText, sStack, eType);
        }

        /// <summary>Host switch: keeps log lines off the console (they still reach logMessageReceived).</summary>
        public static bool Quiet;
    }

    public static partial class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public partial class TextAsset : Object
    {
        private readonly byte[] m_vBytes;

        public TextAsset(string text)
        {
            m_vBytes = System.Text.Encoding.UTF8.GetBytes(text ?? "");
        }

        internal TextAsset(byte[] vBytes)
        {
            m_vBytes = vBytes;
        }

        public string text
        {
            get { return System.Text.Encoding.UTF8.GetString(m_vBytes).TrimStart('\uFEFF'); }
        }

        public byte[] bytes
        {
            get { return m_vBytes; }
        }
    }

    /// <summary>Reads the build's Resources folder (002_part/Resources): text and data files become TextAssets.</summary>
    public static partial class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(TextAsset));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            // Only TextAsset or plain Object requests load here and any other type gives null,
            // while Unity also loads textures, prefabs and other assets.
            if (!typeof(TextAsset).IsAssignableFrom(systemTypeInstance) && systemTypeInstance != typeof(Object))
            {
                return null;
            }
            string sFile = FindFile(path);
            if (sFile == null)
            {
                return null;
            }
            TextAsset pAsset = new TextAsset(File.ReadAllBytes(sFile));
            pAsset.name = Path.GetFileNameWithoutExtension(sFile);
            return pAsset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string sDir = Path.Combine(EngineHost.ResourcesPath, path);
            if (!Directory.Exists(sDir) || typeof(T) != typeof(TextAsset))
            {
                return new T[0];
            }
            System.Collections.Generic.List<T> lList = new System.Collections.Generic.List<T>();
            foreach (string sFile in Directory.GetFiles(sDir))
            {
                TextAsset pAsset = new TextAsset(File.ReadAllBytes(sFile));
                pAsset.name = Path.GetFileNameWithoutExtension(sFile);
                lList.Add(pAsset as T);
            }
            return lList.ToArray();
        }

        /// <summary>
        /// Frees nothing here and returns void, while Unity unloads assets that are no longer
        /// referenced and returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        private static string FindFile(string sPath)
        {
            string sFull = Path.Combine(EngineHost.ResourcesPath, sPath);
            string sDir = Path.GetDirectoryName(sFull);
            if (!Directory.Exists(sDir))
            {
                return null;
            }
            string sName = Path.GetFileName(sFull);
            foreach (string sFile in Directory.GetFiles(sDir))
            {
                if (Path.GetFileNameWithoutExtension(sFile) == sName)
                {
                    return sFile;
                }
            }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
        public int buildIndex;
    }

    public static partial class SceneManager
    {
        internal static string s_sLoaded = "";

        /// <summary>Loads the scene at the end of the current frame (or at the start of the next, outside a frame).</summary>
        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = s_sLoaded, buildIndex = EngineHost.SceneIndex(s_sLoaded) };
        }
    }
}
