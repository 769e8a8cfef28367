// Stand-in for the Unity engine: Time, Debug, Application, the inspector attributes, scenes and
// PlayerPrefs (kept as plain JSON in persistentDataPath).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        /// <summary>
        /// realtimeSinceStartup grows only by the steps the host passes to Advance, unlike Unity,
        /// which reads the device clock.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            time += deltaTime;
            realtimeSinceStartup += dt;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(CultureInfo.InvariantCulture, format, args)); }
        /// <summary>
        /// Warnings print as plain log lines here, unlike Unity, which marks them as warnings.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum SystemLanguage { English = 10, Unknown = 42 }

    public static class Application
    {
        /// <summary>
        /// Platform, editor flag, identifier, version and language are fixed values here, unlike
        /// Unity, which reports the running build and device.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static bool isEditor { get { return false; } }
        public static string identifier { get { return "com.game.merge"; } }
        public static string version { get { return "1.0"; } }
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        /// <summary>
        /// A relative folder that the host may change, unlike Unity's per-application user folder.
        /// </summary>
        public static string persistentDataPath { get; internal set; } = "save";
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Only prints the address, whereas Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("url: " + url); }
        /// <summary>
        /// Only raises Engine.QuitRequested, whereas Unity closes the player.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            int index = Engine.SceneIndex(name);
            float start = Time.realtimeSinceStartup;
            bool loaded = false;
            // allowSceneActivation starts false here, unlike Unity, where it starts true;
            // progressOf rises by 0.6 per second of real time up to 0.9, so it reads 0.6 after 1 s
            // and 0.9 from 1.5 s on, and the scene is requested once activation is also allowed.
            var op = new AsyncOperation { allowSceneActivation = false };
            op.progressOf = () => loaded ? 1f : Math.Min(0.9f, (Time.realtimeSinceStartup - start) * 0.6f);
            op.done = () => loaded;
            Action poll = null;
            poll = () =>
            {
                if (op.allowSceneActivation && op.progress >= 0.9f) { loaded = true; Engine.RequestScene(index); }
                else Engine.OnNextFrame(poll);
            };
            Engine.OnNextFrame(poll);
            return op;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine name is answered as the device id, unlike Unity's per-device identifier.
        /// </summary>
        public static string deviceUniqueIdentifier { get { return Environment.MachineName; } }
        public static string deviceModel { get { return "Desktop"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    /// <summary>The remote settings service: it holds the values the host hands it (Engine.SetRemoteSettings).</summary>
    public static class RemoteSettings
    {
        static Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public static event Action Updated;
        public static bool GetBool(string key, bool defaultValue = false) { return bools.TryGetValue(key, out var v) ? v : defaultValue; }

        internal static void Set(Dictionary<string, bool> values)
        {
            bools = values;
            Updated?.Invoke();
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class CreateAssetMenuAttribute : Attribute { public string menuName; public string fileName; }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Int { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Float { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> String { get; set; } = new Dictionary<string, string>();
        }

        static Store store;
        /// <summary>
        /// Values are kept as JSON in this file under persistentDataPath, unlike Unity's
        /// per-platform preference store.
        /// </summary>
        static string File { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        static Store S
        {
            get
            {
                if (store == null)
                    store = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) : new Store();
                return store;
            }
        }

        static void Remove(string key) { S.Int.Remove(key); S.Float.Remove(key); S.String.Remove(key); }

        public static int GetInt(string key, int defaultValue = 0) { return S.Int.TryGetValue(key, out var v) ? v : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return S.Float.TryGetValue(key, out var v) ? v : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return S.String.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { Remove(key); S.Int[key] = value; }
        public static void SetFloat(string key, float value) { Remove(key); S.Float[key] = value; }
        public static void SetString(string key, string value) { Remove(key); S.String[key] = value; }
        public static bool HasKey(string key) { return S.Int.ContainsKey(key) || S.Float.ContainsKey(key) || S.String.ContainsKey(key); }
        public static void DeleteKey(string key) { Remove(key); }
        public static void DeleteAll() { store = new Store(); }
        internal static void Reload() { store = null; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(S, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get { return Engine.SceneName(buildIndex); } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.activeScene }; }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Engine.RequestScene(Engine.SceneIndex(sceneName)); }
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class FormerlySerializedAs : Attribute { public FormerlySerializedAs(string oldName) { } }
}
