// Stand-in for Unity's platform services: PlayerPrefs (a file in the persistent folder),
// Application, Screen, Resources, textures, sounds (logged: there is no sound device), WWW for
// file:// reads, Debug, Input (a finger state the host sets), Animator, CanvasGroup,
// RemoteSettings and Random. Plain code written for this project, not Unity's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static Dictionary<string, string> values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, string>();
                    if (File.Exists(FilePath))
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            int i = line.IndexOf('=');
                            if (i > 0)
                                values[line.Substring(0, i)] = line.Substring(i + 1).Replace("\\n", "\n");
                        }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            Values.TryGetValue(key, out var v) && int.TryParse(v, out int n) ? n : defaultValue;

        public static void SetInt(string key, int value) => Values[key] = value.ToString();

        public static string GetString(string key, string defaultValue = "") =>
            Values.TryGetValue(key, out var v) ? v : defaultValue;

        public static void SetString(string key, string value) => Values[key] = value;

        public static bool HasKey(string key) => Values.ContainsKey(key);

        public static void Save() =>
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "=" + p.Value.Replace("\n", "\\n")));
    }

    public static class Application
    {
        static string persistentPath;

        public static string persistentDataPath
        {
            get
            {
                var path = persistentPath ?? Path.Combine(Directory.GetCurrentDirectory(), "persistent");
                Directory.CreateDirectory(path);
                return path;
            }
            // Unity's persistentDataPath is read-only; this stub adds a setter, and its getter
            // also creates the folder every time it is read.
            set => persistentPath = value;
        }

        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>
        /// Fixed at false, whereas Unity gives true when running inside the Editor.
        /// </summary>
        public static bool isEditor => false;
    }

    public static class Screen
    {
        /// <summary>
        /// Writable fields with fixed defaults, whereas Unity's Screen.width and Screen.height are
        /// read-only and report the real display.
        /// </summary>
        public static int height = 1280;
        public static int width = 720;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            // Only a Texture2D from a .png under Resources beside the program is loaded; any other
            // type gives null here, whereas Unity loads any asset type.
            if (typeof(T) != typeof(Texture2D) || !File.Exists(file))
                return null;
            var texture = new Texture2D(2, 2) { name = Path.GetFileName(path) };
            texture.LoadImage(File.ReadAllBytes(file));
            return texture as T;
        }

        /// <summary>
        /// Empty body, returning nothing where Unity returns an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets() { }
    }

    public class Texture2D : Object
    {
        public int width;
        public int height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>Reads the size from the PNG header; false when the bytes are not a PNG.</summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
                return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) => this.name = name;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) => Debug.Log("[sound] " + clip.name);
    }

    public class WWW
    {
        public readonly string text;
        public readonly byte[] bytes;
        public readonly string error;

        public WWW(string url)
        {
            try
            {
                bytes = File.ReadAllBytes(url.StartsWith("file://") ? url.Substring(7) : url);
                text = Encoding.UTF8.GetString(bytes);
            }
            catch (Exception e)
            {
                error = e.Message;
                text = string.Empty;
            }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);

        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    public enum KeyCode { None, E, LeftControl }

    public static class Input
    {
        /// <summary>The host's finger: true while it touches the screen.</summary>
        public static bool fingerDown;
        static bool wasDown;
        static bool lifted;

        internal static void NextFrame()
        {
            lifted = wasDown && !fingerDown;
            wasDown = fingerDown;
        }

        public static bool GetKey(KeyCode key) => false;

        public static bool GetKeyDown(KeyCode key) => false;

        public static bool GetMouseButton(int button) => button == 0 && fingerDown;

        public static bool GetMouseButtonUp(int button) => button == 0 && lifted;
    }

    public class Animator : Behaviour
    {
        /// <summary>Bools as set; triggers as the number of times they were set.</summary>
        public Dictionary<string, object> parameters = new Dictionary<string, object>();

        internal override void OnCloned() => parameters = new Dictionary<string, object>(parameters);

        public void SetBool(string key, bool value) => parameters[key] = value;

        public void SetTrigger(string key) =>
            parameters[key] = (parameters.TryGetValue(key, out var n) && n is int count ? count : 0) + 1;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public static class RemoteSettings
    {
        public static int GetInt(string key, int defaultValue = 0) =>
            FirebaseHelper.ReadFile().TryGetValue(key, out var v) && int.TryParse(v, out int n) ? n : defaultValue;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// NextDouble stays below 1, so this never yields 1.0, whereas Unity's Random.value
        /// includes 1.0.
        /// </summary>
        public static float value => (float)random.NextDouble();
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class DisallowMultipleComponent : Attribute { }
}
