// Stand-in of the Unity engine (not the engine itself): vectors, rotations, colours, PlayerPrefs, WWW,
// Resources and AudioSource (which keeps its state and makes no sound).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3();
    }

    public struct Quaternion
    {
        public float x, y, z, w;
    }

    public struct Color
    {
        public float r, g, b, a;
        public static readonly Color red = new Color(1f, 0f, 0f), green = new Color(0f, 1f, 0f);
        public static readonly Color black = new Color(0f, 0f, 0f), white = new Color(1f, 1f, 1f);

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1f;
        }
        public static bool operator ==(Color x, Color y)
        {
            return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a;
        }
        public static bool operator !=(Color x, Color y)
        {
            return !(x == y);
        }
        public override bool Equals(object o)
        {
            return o is Color c && c == this;
        }
        public override int GetHashCode()
        {
            return (r, g, b, a).GetHashCode();
        }
    }

    // Kept for the program's run.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }
        public static void SetInt(string key, int value)
        {
            prefs[key] = value;
        }
        public static string GetString(string key)
        {
            return prefs.TryGetValue(key, out object v) && v is string s ? s : "";
        }
        public static void SetString(string key, string value)
        {
            prefs[key] = value;
        }
        public static bool HasKey(string key)
        {
            return prefs.ContainsKey(key);
        }
        public static void DeleteAll()
        {
            prefs.Clear();
        }
    }

    // Reads a local file, given as a file:// URL or a plain path; a missing file gives no text.
    public class WWW
    {
        public readonly string text = "";
        public readonly bool isDone = true;

        /// <summary>
        /// The file is read at once in the constructor, and isDone is true from the start; Unity's
        /// WWW downloads asynchronously and is polled or yielded on.
        /// </summary>
        public WWW(string url)
        {
            string path = url.StartsWith("file://") ? url.Substring("file://".Length) : url;
            if (File.Exists(path))
            {
                text = File.ReadAllText(path);
            }
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        public static Object Load(string path, System.Type systemTypeInstance)
        {
            // The type argument is ignored, and only paths the host registered are found; Unity
            // returns null when the asset at the path is not of that type.
            return assets.TryGetValue(path, out Object asset) ? asset : null;
        }

        // For the host: registers a prefab template, which stays out of the scene.
        public static void Add(string path, GameObject asset)
        {
            asset.asset = true;
            assets[path] = asset;
        }
    }

    public class AudioSource : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }
        public void Stop()
        {
            isPlaying = false;
        }
    }
}
