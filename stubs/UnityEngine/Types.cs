// Stand-in for the Unity engine (UnityEngine): time, input, the application, saved preferences, plain physics,
// the camera and the value types, written from what src/, the example and the tests call. Each says through
// Debug.Log, on standard output, what it did for the game.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which measures how long the last frame really took, this stub gives a fixed
    /// step: timeScale divided by targetFrameRate, or by 60 when that is not positive. For example,
    /// the defaults give 1 / 60 ≈ 0.0167 s.
    /// </summary>
    public static class Time
    {
        internal static double now;
        public static float timeScale = 1f;

        public static float deltaTime { get { return timeScale / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60); } }
        public static float time { get { return (float)now; } }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        internal static List<Touch> pendingTouches = new List<Touch>(), touches = new List<Touch>();
        internal static List<KeyCode> pendingKeys = new List<KeyCode>(), keys = new List<KeyCode>();

        internal static void Next()
        {
            touches = pendingTouches;
            pendingTouches = new List<Touch>();
            keys = pendingKeys;
            pendingKeys = new List<KeyCode>();
        }

        public static int touchCount { get { return touches.Count; } }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.Contains(key);
        }
    }

    public enum ThreadPriority { Low, BelowNormal, Normal, High }

    public enum SystemLanguage { English }

    public static class Application
    {
        const string BlankPng = "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8DwHwAFBQIAX8jx0gAAAABJRU5ErkJggg==";
        public static int targetFrameRate = -1;
        /// <summary>
        /// Unity's persistentDataPath is read-only. Here it is a writable field, so tests can point
        /// it at a fresh folder.
        /// </summary>
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "unity-player");
        public static ThreadPriority backgroundLoadingPriority = ThreadPriority.Normal;
        public static SystemLanguage systemLanguage = SystemLanguage.English;

        /// <summary>
        /// Unity ends the player here. This stub only logs the call and sets Engine.quit.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.quit = true;
        }

        /// <summary>
        /// Unity opens the URL. This stub only logs it.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void ExternalCall(string functionName, params object[] args)
        {
            Debug.Log("Application.ExternalCall: " + functionName + "(" + string.Join(", ", args) + ")");
        }

        /// Writes a blank placeholder picture, as nothing is drawn here.
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(persistentDataPath);
            File.WriteAllBytes(persistentDataPath + filename, Convert.FromBase64String(BlankPng));
            Debug.Log("Application.CaptureScreenshot: " + persistentDataPath + filename);
        }
    }

    public static class SystemInfo
    {
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }

    public static class Screen
    {
        /// <summary>
        /// Unity reports the real display size. This stub uses a fixed 480 by 800 unless a caller
        /// assigns other values.
        /// </summary>
        public static int width = 480;
        public static int height = 800;
    }

    /// Kept in a file under Application.persistentDataPath.
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string loaded;

        static string FileName { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (loaded != FileName)
                {
                    loaded = FileName;
                    values = File.Exists(loaded) ? File.ReadAllLines(loaded).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string value;
            return Values.TryGetValue(key, out value) ? int.Parse(value) : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void SetInt(string key, int value)
        {
            SetString(key, value.ToString());
        }

        /// <summary>
        /// Unlike Unity, which writes preferences to disk on quit or on PlayerPrefs.Save, this stub
        /// rewrites the whole file on every set.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Values[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(loaded, values.Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static float Range(float min, float max)
        {
            return min + (float)random.NextDouble() * (max - min);
        }
    }

    /// Reads file:// URLs at once; error says why one could not be read.
    public class WWW
    {
        public byte[] bytes;
        public string error;

        public WWW(string url)
        {
            try { bytes = File.ReadAllBytes(url.Replace("file://", "")); }
            catch (Exception e) { error = e.Message; }
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0f, 0f); } }
        public static Vector2 right { get { return new Vector2(1f, 0f); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }

        public override string ToString() { return string.Format("({0:F2}, {1:F2})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0f)
        {
        }

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { return magnitude > 0f ? this * (1f / magnitude) : zero; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f); } }

        public override string ToString() { return string.Format("RGBA({0:F2}, {1:F2}, {2:F2}, {3:F2})", r, g, b, a); }
    }

    public class Texture2D : Object
    {
        public int width, height;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Collider2D collider;
    }

    /// Moves its transform by its velocity each frame, gravity pulling by gravityScale; collisions come from the host.
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;

        public void AddForce(Vector2 force)
        {
            velocity += force * 0.02f;
        }
    }

    public static class Physics2D
    {
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius)
        {
            return Engine.Active<Collider2D>().Where(c => c.enabled && ((Vector2)c.transform.position - point).magnitude <= radius).ToArray();
        }
    }

    /// Orthographic, looking at its own x and y.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main
        {
            get { return Engine.objects.Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = position - transform.position;
            float h = orthographicSize * 2f, w = h * Screen.width / Screen.height;
            return new Vector3((p.x / w + 0.5f) * Screen.width, (p.y / h + 0.5f) * Screen.height, p.z);
        }
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// Unity's isPlaying turns false when the clip ends. Here Play sets it to true, and only a
        /// caller can clear it.
        /// </summary>
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;

        public void Play(bool withChildren = true)
        {
            isPlaying = true;
        }
    }

    public class Animator : Behaviour
    {
        public Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }
}
