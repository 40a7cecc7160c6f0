// Stand-in for the engine's value types and services (Unity): logging, time, colours, screen,
// application, input, PlayerPrefs kept in a file, animator parameters, textures and sprites.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("exception: " + e);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);
        public static Color operator *(Color c, float f) => new Color(c.r * f, c.g * f, c.b * f, c.a * f);
        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
        public static bool fullScreen { get; set; }
        /// <summary>
        /// Fixed at 1080 by 2340, while Unity reports the real screen's size.
        /// </summary>
        public static int width => 1080;
        public static int height => 2340;
    }

    public static class SystemInfo
    {
        public static string deviceModel => "Console";
        public static string operatingSystem => "Linux";
    }

    public static class Application
    {
        /// <summary>LESSONS_DATA, else a folder in the user's local data.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("LESSONS_DATA");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "lessons");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>The browser is not here: the address is printed.</summary>
        public static void OpenURL(string url) => Console.WriteLine("open URL: " + url);

        public static void Quit()
        {
            Console.WriteLine("application quit");
            Engine.QuitRequested = true;
        }

        public static bool CanStreamedLevelBeLoaded(string levelName) => Engine.SceneIndex(levelName) >= 0;
    }

    /// <summary>Kept in a file under persistentDataPath, so a second start restores the session.</summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
        }

        static Store store;
        static string File => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        internal static void Reload() => store = null;

        static Store Data
        {
            get
            {
                if (store == null)
                    store = System.IO.File.Exists(File) ? JsonSerializer.Deserialize<Store>(System.IO.File.ReadAllText(File)) : new Store();
                return store;
            }
        }

        static void Save() => System.IO.File.WriteAllText(File, JsonSerializer.Serialize(Data));

        public static string GetString(string key) => Data.strings.TryGetValue(key, out var v) ? v : "";
        public static int GetInt(string key) => Data.ints.TryGetValue(key, out var v) ? v : 0;
        /// <summary>
        /// Each set writes the whole file at once, while Unity keeps changes in memory until
        /// PlayerPrefs.Save or quitting.
        /// </summary>
        public static void SetString(string key, string value) { Data.strings[key] = value; Save(); }
        public static void SetInt(string key, int value) { Data.ints[key] = value; Save(); }
        public static void DeleteAll() { Data.strings.Clear(); Data.ints.Clear(); Save(); }
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, int> integers = new Dictionary<string, int>();
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();
        /// <summary>
        /// Any name is stored here, while Unity only changes parameters the controller defines and
        /// logs a warning for others.
        /// </summary>
        public void SetInteger(string name, int value) => integers[name] = value;
        public int GetInteger(string name) => integers.TryGetValue(name, out var v) ? v : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
    }

    /// <summary>Holds the downloaded bytes; images are not decoded (no renderer).</summary>
    public class Texture2D : Object
    {
        internal byte[] bytes = new byte[0];
        public int width, height;
        /// <summary>
        /// Returns the downloaded bytes unchanged, PNG ones too, where Unity encodes the pixels as
        /// JPEG.
        /// </summary>
        public byte[] EncodeToJPG() => bytes;
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// rect and pivot are ignored, unlike Unity, which uses them for the sprite's area and
        /// origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        internal static void RaiseLoaded(Scene scene)
        {
            foreach (UnityAction<Scene, LoadSceneMode> listener in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try { listener(scene, LoadSceneMode.Single); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
        internal static void ClearListeners() => sceneLoaded = null;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
        public static void LoadScene(string sceneName) => Engine.RequestLoad(Engine.SceneIndex(sceneName));
        public static Scene GetActiveScene() => Engine.activeScene;
    }
}
