// Stand-in for the Unity engine's services (not Unity's code): time, logging, input devices, screen,
// resources, web requests and the plain components (renderer, text, colliders, camera). Input is a
// stand-in device too: the example and the tests set what the mouse, keys, tilt and gamepad report.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float time, deltaTime, unscaledTime;
        public static float timeScale = 1;
        public static int frameCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message)
        {
            // Also records the message in Engine.errors, which Unity's LogError does not do.
            Engine.errors.Add("" + message);
            Console.Error.WriteLine("Error: " + message);
        }
        public static void LogException(Exception e) { LogError(e); }
    }

    public static class Input
    {
        static readonly Dictionary<string, int> keys = new Dictionary<string, int>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition;
        public static Vector3 acceleration;
        public static bool mousePresent = true;

        /// <summary>Stand-in device: holds or releases a key ("space", "mouse 0", "joystick button 0" ...) from the next frame on.</summary>
        public static void SetKey(string name, bool held)
        {
            if (!held) keys.Remove(name);
            else if (!keys.ContainsKey(name)) keys[name] = Time.frameCount + 1;
        }
        /// <summary>Stand-in device: a gamepad axis such as "Horizontal".</summary>
        public static void SetAxis(string name, float value) { axes[name] = value; }

        /// <summary>
        /// A name that is no key gives false here, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKey(string name) { return keys.ContainsKey(name); }
        public static bool GetKeyDown(string name) { return keys.TryGetValue(name, out int frame) && frame == Time.frameCount; }
        public static bool GetMouseButton(int button) { return GetKey("mouse " + button); }
        /// <summary>
        /// An axis never set gives 0 here, while Unity throws for an axis missing from its input
        /// settings.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0; }

        internal static void Reset()
        {
            keys.Clear();
            axes.Clear();
            mousePosition = acceleration = Vector3.zero;
            mousePresent = true;
        }
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        public static CursorLockMode lockState;
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope = false;
        public static bool supportsAccelerometer = false;
    }

    public static class Shader
    {
        public static int globalMaximumLOD = 300;
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
        /// <summary>Stand-in: the urls a player would have seen opened, newest last.</summary>
        public static readonly List<string> openedUrls = new List<string>();
        public static void OpenURL(string url)
        {
            openedUrls.Add(url);
            Debug.Log("Opening " + url);
        }
    }

    public static class LayerMask
    {
        /// <summary>The project's layers: Unity's built-in ones and the user layers 8 and 9.</summary>
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Ground", "Hull" };
        public static int GetMask(params string[] names)
        {
            int mask = 0;
            foreach (string n in names) { int i = Array.IndexOf(layers, n); if (n.Length > 0 && i >= 0) mask |= 1 << i; }
            return mask;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Reads the size from a PNG header; other data gives an empty texture.</summary>
        internal static Texture2D FromBytes(byte[] data)
        {
            bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
            return new Texture2D(png ? BigEndian(data, 16) : 0, png ? BigEndian(data, 20) : 0);
        }
        static int BigEndian(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Material(string name) { this.name = name; }
        public Material(Material source)
        {
            name = source.name;
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetFloat(string property, float value) { floats[property] = value; }
        public float GetFloat(string property) { return floats.TryGetValue(property, out float v) ? v : 0; }
        public void SetTexture(string property, Texture value) { textures[property] = value; }
        public Texture GetTexture(string property) { return textures.TryGetValue(property, out Texture t) ? t : null; }
    }

    public static class Resources
    {
        /// <summary>Loads a file shipped under a Resources folder: .mat as a Material, .png as a Texture2D, .txt as a TextAsset.</summary>
        public static Object Load(string path)
        {
            string dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            switch (Path.GetExtension(file))
            {
                // The material file's contents are ignored, and an empty Material named after the
                // path is returned, where Unity loads the saved properties.
                case ".mat": return new Material(Path.GetFileName(path));
                case ".png": return Texture2D.FromBytes(File.ReadAllBytes(file));
                default: return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
            }
        }
    }

    public class Renderer : Component
    {
        internal Material materialField;
        public bool enabled = true;
        public Material material
        {
            get { return materialField ?? (materialField = new Material(name)); }
            set { materialField = value; }
        }
        /// <summary>A text is half its character size wide a letter and one character size high a line.</summary>
        public Bounds bounds
        {
            get
            {
                TextMesh tm = GetComponent<TextMesh>();
                // Bounds come from position and localScale, or from the text size below, not from
                // a mesh in world space as in Unity.
                if (tm == null) return new Bounds(transform.position, transform.localScale);
                string[] lines = (tm.text ?? "").Split('\n');
                float w = lines.Max(l => l.Length) * tm.characterSize * 0.5f;
                return new Bounds(transform.position, new Vector3(w, lines.Length * tm.characterSize, 0));
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public float characterSize = 1;
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }
    public class BoxCollider : Collider { }
    public class MeshCollider : Collider { }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    /// <summary>Reads the url at once: file:// from disk, http(s):// over the network.</summary>
    public class WWW
    {
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        /// <summary>
        /// The request finishes inside the constructor and can block for up to the 10 s timeout, so
        /// isDone is always true; Unity's WWW loads in the background.
        /// </summary>
        public bool isDone { get { return true; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { return Texture2D.FromBytes(bytes); } }

        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://")) bytes = File.ReadAllBytes(new Uri(url).LocalPath);
                else using (var client = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(10) }) bytes = client.GetByteArrayAsync(url).GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }
}
