// Stand-in for the game engine's values and services (UnityEngine): math, time, input, screen, resources, web requests; no renderer, physics or audio output.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z = 0f)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { var m = magnitude; return m > 1e-5f ? this * (1 / m) : zero; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

        public override string ToString() { return string.Format("({0:F2}, {1:F2}, {2:F2})", x, y, z); }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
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

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Math.Clamp(t, 0f, 1f);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public override string ToString() { return string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a); }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static int RoundToInt(float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    }

    /// <summary>Clocks advanced by the host's frames; deltaTime and time follow timeScale.</summary>
    public static class Time
    {
        public static float timeScale { get; set; } = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            realtimeSinceStartup += seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public TouchPhase phase { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
    }

    /// <summary>Touches as the host sets them for the coming frames.</summary>
    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool simulateMouseWithTouches { get; set; } = true;
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Screen
    {
        public static float dpi { get; set; } = 400f;
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum RuntimePlatform { LinuxPlayer, Android, IPhonePlayer }

    public enum SystemLanguage { English, Chinese, ChineseSimplified, ChineseTraditional, French, German, Japanese, Unknown }

    public static class Application
    {
        public static string productName { get; set; } = "Rolling Islands";
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string persistentDataPath { get; set; } = Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), productName.Replace(" ", ""));

        /// <summary>
        /// Unlike Unity, which opens the URL in the browser or a matching app, this stub only
        /// prints it.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine("Open URL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class AudioClip : Object { }

    /// <summary>Files under Resources/ beside the program, and prefabs as the host registered them.</summary>
    public static class Resources
    {
        /// <summary>
        /// Prefabs come only from Host.prefabs; an AudioClip is made with just a name and no sound
        /// data, and any type other than these three gives null, whereas Unity loads assets of the
        /// requested type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (systemTypeInstance == typeof(GameObject))
                return Host.prefabs.TryGetValue(path, out var prefab) ? prefab : null;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var name = Path.GetFileName(path);
            var file = Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir), f => Path.GetFileNameWithoutExtension(f) == name) : null;
            if (file == null)
                return null;
            if (systemTypeInstance == typeof(TextAsset))
                return new TextAsset { name = name, text = File.ReadAllText(file) };
            if (systemTypeInstance == typeof(AudioClip))
                return new AudioClip { name = name };
            return null;
        }
    }

    /// <summary>Maps a screen point to the plane at distance z in front of the camera, with a 60 degree vertical view.</summary>
    public class Camera : Behaviour
    {
        /// <summary>
        /// Unlike Unity, which uses the camera's rotation and projection, this mapping ignores
        /// rotation and assumes a fixed 60 degree view.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float perPixel = (float)Math.Tan(Math.PI / 6) * position.z / (Screen.height / 2f);
            var origin = transform.position;
            return new Vector3(origin.x + (position.x - Screen.width / 2f) * perPixel,
                origin.y + (position.y - Screen.height / 2f) * perPixel, origin.z + position.z);
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
    }

    public class Collider : Component { }

    public class SphereCollider : Collider { }

    public class MeshRenderer : Component { }

    public class Animator : Behaviour
    {
        /// <summary>
        /// Unlike Unity, where the named state starts playing, this stub only prints the animator
        /// and state names.
        /// </summary>
        public void Play(string stateName) { Console.WriteLine(string.Format("Animator {0} plays {1}", gameObject.name, stateName)); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }

        public void Play() { Console.WriteLine("AudioSource plays " + (clip != null ? clip.name : "nothing")); }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }

    /// <summary>A real HTTP GET through HttpClient, which honours the standard proxy variables.</summary>
    public class WWW
    {
        readonly Task<byte[]> download;

        public WWW(string url)
        {
            download = new HttpClient { Timeout = TimeSpan.FromSeconds(20) }.GetByteArrayAsync(url);
        }

        public bool isDone { get { return download.IsCompleted; } }
        public string error { get { return download.IsFaulted ? download.Exception.GetBaseException().Message : null; } }
        public string text { get { return Encoding.UTF8.GetString(download.Result); } }
        /// <summary>
        /// Unlike Unity, where the texture holds the pixels, this one keeps only the width and
        /// height of the decoded image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(download.Result); } }

        internal void Wait()
        {
            ((IAsyncResult)download).AsyncWaitHandle.WaitOne();
        }
    }

    public class Texture2D : Object
    {
        public int width { get; }
        public int height { get; }

        internal Texture2D(byte[] data)
        {
            var image = ImageResult.FromMemory(data);
            width = image.Width;
            height = image.Height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        /// <summary>
        /// Unlike Unity, where rect and pivot choose the part of the texture and its anchor, this
        /// stub ignores both.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }

    /// <summary>Stand-in of the platform's game service: prints each report and answers success.</summary>
    public static class Social
    {
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine(string.Format("Social: score {0} to leaderboard {1}", score, board));
            callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine(string.Format("Social: achievement {0} at {1}%", achievementID, progress));
            callback(true);
        }
    }
}
