// Stand-in for UnityEngine's application services: Application, SceneManager, Resources, PlayerPrefs, Camera, media components, Android bridge.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Arabic, Chinese, Czech, Danish, Dutch, English, Finnish, French, German, Greek, Hungarian, Italian, Japanese,
        Korean, Norwegian, Polish, Portuguese, Romanian, Russian, Slovak, Spanish, Swedish, Turkish, Ukrainian, Unknown
    }

    public static class Application
    {
        public static void Quit() { Engine.QuitRequested = true; Engine.Log("quit"); }
        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        public static SystemLanguage systemLanguage
        {
            get
            {
                // The language comes from the process's UI culture, not from the device setting
                // Unity reads: the culture is walked up to its neutral parent and matched by
                // English name, so de-DE gives German, and a language not in this shorter enum
                // gives Unknown.
                var c = CultureInfo.CurrentUICulture;
                while (!c.IsNeutralCulture && c.Parent != c && !Equals(c.Parent, CultureInfo.InvariantCulture)) c = c.Parent;
                return Enum.TryParse(c.EnglishName, out SystemLanguage l) ? l : SystemLanguage.Unknown;
            }
        }
    }

    public class AsyncOperation : YieldInstruction { }

    public class TextAsset : Object
    {
        public byte[] bytes { get; }
        public string text => System.Text.Encoding.UTF8.GetString(bytes);
        public TextAsset(string name, byte[] bytes) { this.name = name; this.bytes = bytes; }
    }

    public static class Resources
    {
        // A registered prefab, else a TextAsset from Resources/<path>.<any extension> beside the build output.
        public static Object Load(string path)
        {
            var go = Engine.Prefab(path);
            if (go != null) return go;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault() : null;
            return file == null ? null : new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
        }
        public static Object Load(string path, Type type) { var o = Load(path); return type.IsInstanceOfType(o) ? o : null; }
    }

    public static class PlayerPrefs
    {
        static string path = Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") ?? "playerprefs.txt", loadedFrom;
        static Dictionary<string, object> values = new Dictionary<string, object>();
        // Set, the file is read again on next use, as at a new start.
        public static string FilePath { get => path; set { path = value; loadedFrom = null; } }

        // File lines: "i|s <tab> key <tab> value", key and value URI-escaped.
        static Dictionary<string, object> Data
        {
            get
            {
                if (loadedFrom == path) return values;
                loadedFrom = path;
                values = new Dictionary<string, object>();
                if (File.Exists(path))
                    foreach (var line in File.ReadAllLines(path))
                    {
                        var p = line.Split('\t');
                        if (p.Length != 3) continue;
                        var v = Uri.UnescapeDataString(p[2]);
                        values[Uri.UnescapeDataString(p[1])] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : v;
                    }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Data[key] = value;
            // Each SetInt or SetString rewrites the whole file at once, unlike Unity, which keeps
            // changes in memory and writes them on Save or at quit.
            Save();
        }
        public static void Save()
        {
            File.WriteAllLines(path, Data.Select(kv => (kv.Value is int ? "i\t" : "s\t") + Uri.EscapeDataString(kv.Key) + "\t"
                + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }
        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static bool HasKey(string key) => Data.ContainsKey(key);
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect => (float)Screen.width / Screen.height;

        public static Camera main
        {
            get
            {
                foreach (var go in Engine.objects)
                    if (!go.destroyed && go.tag == "MainCamera" && go.activeInHierarchy && go.GetComponent<Camera>() is Camera c && c.enabled) return c;
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                               c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }
    }

    public class Sprite : Object
    {
        public Rect rect;
        public Sprite(string name, float width = 100, float height = 100) { this.name = name; rect = new Rect(0, 0, width, height); }
    }

    public class AudioClip : Object
    {
        public float length;
        public AudioClip(string name, float length = 1f) { this.name = name; this.length = length; }
    }

    // Makes no sound; only keeps the play state.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f, pitch = 1f;
        public bool loop, mute;
        [NonSerialized] float playedAt = -1;
        public void Play() => playedAt = Time.unscaledTime;
        public void Stop() => playedAt = -1;
        /// <summary>
        /// Pitch is ignored, so a clip counts as playing for its length in unscaled seconds
        /// whatever the pitch, unlike Unity, where pitch changes the playback speed.
        /// </summary>
        public bool isPlaying => playedAt >= 0 && (loop || clip == null || Time.unscaledTime - playedAt < clip.length);
    }

    public class Animator : Behaviour
    {
        [NonSerialized] Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public bool GetBool(string name) => bools.TryGetValue(name, out var b) && b;
        public void SetBool(string name, bool value) => bools[name] = value;
    }

    public class ParticleSystem : Component
    {
        public Color startColor = Color.white;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    // There is no Android here: every use throws, as it would off the device.
    public class AndroidJavaObject
    {
        protected AndroidJavaObject() { }
        public T Call<T>(string method, params object[] args) => throw new PlatformNotSupportedException();
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw new PlatformNotSupportedException("AndroidJavaClass: no Android");
        public T CallStatic<T>(string method, params object[] args) => throw new PlatformNotSupportedException();
        public T GetStatic<T>(string field) => throw new PlatformNotSupportedException();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.pendingScene = sceneName; Engine.pendingAt = 0; }

        // A load in the background takes a moment, as on a device: here 1.5 s.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            Engine.pendingScene = sceneName;
            Engine.pendingAt = Time.unscaledTime + 1.5f;
            return new AsyncOperation();
        }
        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
