// Stand-in for the Unity engine's services the scripts call: Time, Input, PlayerPrefs, Application,
// Screen, Camera, 2-D colliders and Physics2D, renderers and sprites, Animator (parameters and clip
// events), audio, textures and small settings classes. Rendering and audio only keep state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float maximumDeltaTime = 0.3333333f;
        internal static void Reset() { deltaTime = unscaledDeltaTime = time = 0; timeScale = 1f; fixedDeltaTime = 0.02f; maximumDeltaTime = 0.3333333f; }
        /// <summary>
        /// deltaTime is dt times timeScale with no cap, while Unity never lets deltaTime exceed
        /// maximumDeltaTime, so a long frame passes here at its full length.
        /// </summary>
        internal static void Advance(float dt) { unscaledDeltaTime = dt; deltaTime = dt * timeScale; time += deltaTime; }
    }

    public enum KeyCode { None = 0, Escape = 27 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }
    public class Gyroscope { public bool enabled { get; set; } }

    /// <summary>Input fed by the host: set the mouse, buttons, keys or touches, then run a frame.</summary>
    public static class Input
    {
        static bool down, up;
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
        static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static Gyroscope gyro { get; } = new Gyroscope();
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only the left button (0) is fed. Unity also answers for the right (1) and middle (2)
        /// buttons, which always give false here.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        /// <summary>Presses the left button at a screen point during the next frame.</summary>
        public static void MouseDown(Vector3 screen) { mousePosition = screen; down = true; }
        public static void MouseMove(Vector3 screen) { mousePosition = screen; }
        public static void MouseUp(Vector3 screen) { mousePosition = screen; up = true; }
        /// <summary>A key tap seen by GetKeyDown and GetKeyUp during the next frame.</summary>
        public static void PressKey(KeyCode key) { keys.Add(key); keysUp.Add(key); }
        /// <summary>A key going down during the next frame (GetKeyDown only); ReleaseKey lets it up in a later one.</summary>
        public static void HoldKey(KeyCode key) { keys.Add(key); }
        public static void ReleaseKey(KeyCode key) { keysUp.Add(key); }
        public static void SetTouches(params Touch[] t) { touches = t; }

        internal static void Reset() { down = up = false; keys.Clear(); keysUp.Clear(); touches = new Touch[0]; mousePosition = Vector3.zero; }
        internal static void DispatchMouse()
        {
            if (!down) return;
            Camera cam = Camera.main;
            if (cam == null) return;
            Collider2D hit = Physics2D.ColliderAt(cam.ScreenToWorldPoint(mousePosition));
            if (hit != null) EngineHost.SendMessage(hit.gameObject, "OnMouseDown");
        }
        internal static void EndFrame() { down = false; up = false; keys.Clear(); keysUp.Clear(); }
    }

    /// <summary>Saved settings: int, float and string values; kept in a file only when UseFile was called.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static string file;

        public static void UseFile(string path)
        {
            file = path;
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length < 3) continue;
                string key = Uri.UnescapeDataString(p[1]), v = Uri.UnescapeDataString(p[2]);
                values[key] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture)
                    : p[0] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
            }
        }
        internal static void Reset() { file = null; values.Clear(); }
        /// <summary>
        /// Every set or delete rewrites the whole file, and only when UseFile gave one. Unity keeps
        /// changes in memory until PlayerPrefs.Save or a normal quit.
        /// </summary>
        static void Save()
        {
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
            File.WriteAllLines(file, values.Select(kv => (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t"
                + Uri.EscapeDataString(kv.Key) + "\t" + Uri.EscapeDataString(Convert.ToString(kv.Value, CultureInfo.InvariantCulture))));
        }

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (values.Remove(key)) Save(); }
        public static void DeleteAll() { values.Clear(); Save(); }
        public static void SetInt(string key, int value) { values[key] = value; Save(); }
        public static void SetFloat(string key, float value) { values[key] = value; Save(); }
        public static void SetString(string key, string value) { values[key] = value; Save(); }
        public static int GetInt(string key, int defaultValue = 0)
        {
            values.TryGetValue(key, out object v);
            return v is int i ? i : v is float f ? (int)f : defaultValue;
        }
        public static float GetFloat(string key, float defaultValue = 0f)
        {
            values.TryGetValue(key, out object v);
            return v is float f ? f : v is int i ? i : defaultValue;
        }
        public static string GetString(string key, string defaultValue = "")
        {
            values.TryGetValue(key, out object v);
            return v as string ?? defaultValue;
        }
    }

    public enum SystemLanguage { Afrikaans = 0, Chinese = 6, English = 10, French = 14, German = 15, Russian = 30, Spanish = 34, Unknown = 42 }

    public static class Application
    {
        public static string identifier = "com.example.towerdefence";
        public static int targetFrameRate = -1;
        /// <summary>
        /// English unless the host sets it, while Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage = SystemLanguage.English;
        public static string persistentDataPath =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "tower-defence");
        public static readonly List<string> OpenedUrls = new List<string>();
        internal static void Reset() { targetFrameRate = -1; systemLanguage = SystemLanguage.English; OpenedUrls.Clear(); }
        /// <summary>
        /// Records and logs the address but opens nothing, unlike Unity, which opens it in the
        /// browser.
        /// </summary>
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("OpenURL " + url); }
        /// <summary>
        /// Only raises EngineHost.QuitRequested and logs, while Unity closes the running player.
        /// </summary>
        public static void Quit() { EngineHost.QuitRequested = true; Debug.Log("Quit"); }
        [Obsolete("Use SceneManager.LoadSceneAsync")]
        public static AsyncOperation LoadLevelAsync(string levelName) { return SceneManagement.SceneManager.LoadSceneAsync(levelName); }
    }

    public static class Debug
    {
        public static void Log(object message) { EngineHost.Write(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        public static void LogWarning(object message) { Log("Warning: " + message); }
    }

    public static class Screen
    {
        /// <summary>
        /// Settable and 1280 by 720 unless changed, while in Unity both are read-only and give the
        /// real screen or window size.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout;
    }
    public static class SleepTimeout { public const int NeverSleep = -1; }
    public static class QualitySettings { public static int vSyncCount; public static int antiAliasing; }

    public enum FontStyle { Normal = 0, Bold = 1 }
    public enum HorizontalWrapMode { Wrap = 0, Overflow = 1 }
    public enum TextureFormat { ARGB32 = 5 }
    public class Font : Object { }
    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object
    {
        public Sprite(float width, float height) { this.width = width; this.height = height; }
        readonly float width, height;
        /// <summary>
        /// Always 1 here, so a sprite's bounds equal its width and height. Unity takes pixels per
        /// unit from the sprite's import settings.
        /// </summary>
        public float pixelsPerUnit { get { return 1f; } }
        public Vector2 pivot { get { return new Vector2(width / 2, height / 2); } }
        public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(width / pixelsPerUnit, height / pixelsPerUnit, 0.2f)); } }
    }

    public class Renderer : Component
    {
        internal bool enabledField = true;
        public bool enabled { get { return enabledField; } set { enabledField = value; } }
        internal virtual Vector3 localSize { get { return Vector3.zero; } }
        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale, l = localSize;
                return new Bounds(transform.position, new Vector3(Math.Abs(l.x * s.x), Math.Abs(l.y * s.y), l.z));
            }
        }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
        internal override Vector3 localSize { get { return sprite == null ? Vector3.zero : sprite.bounds.size; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// 360 makes one world unit one pixel on the 720-high screen. A new Unity camera starts at
        /// 5.
        /// </summary>
        public float orthographicSize = 360f;
        public RenderTexture targetTexture;
        public static Camera main
        {
            get
            {
                foreach (GameObject r in EngineHost.roots.ToArray())
                {
                    Camera c = Search(r.transform);
                    if (c != null) return c;
                }
                return null;
            }
        }
        static Camera Search(Transform t)
        {
            if (!t.gameObject.activeSelf) return null;
            Camera c = t.gameObject.GetComponent<Camera>();
            if (c != null && c.enabled && t.gameObject.tag == "MainCamera") return c;
            foreach (Transform ch in t.children) { c = Search(ch); if (c != null) return c; }
            return null;
        }
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }
        /// <summary>
        /// Draws nothing, unlike Unity, which renders the camera's view at once.
        /// </summary>
        public void Render() { }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (v.x - 0.5f) * 2 * orthographicSize * aspect, p.y + (v.y - 0.5f) * 2 * orthographicSize, p.z + v.z);
        }
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 p = transform.position;
            return new Vector3((w.x - p.x) / (2 * orthographicSize * aspect) + 0.5f, (w.y - p.y) / (2 * orthographicSize) + 0.5f, w.z - p.z);
        }
        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
        }
        /// <summary>The screen point of a world point (for hosts that click on objects).</summary>
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 v = WorldToViewportPoint(w);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        internal bool Sees(Bounds b)
        {
            Vector3 p = transform.position;
            float hw = orthographicSize * aspect + b.size.x / 2, hh = orthographicSize + b.size.y / 2;
            return Math.Abs(b.center.x - p.x) <= hw && Math.Abs(b.center.y - p.y) <= hh;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal Vector3 center { get { return transform.TransformPoint(offset); } }
        internal virtual bool Contains(Vector2 p) { return false; }
        internal virtual Vector2 halfSize { get { return new Vector2(0, 0); } }
        internal virtual bool IsCircle { get { return false; } }
        internal bool Live { get { return !destroyed && enabledField && gameObject.activeInHierarchy; } }
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 halfSize
        {
            get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2); }
        }
        /// <summary>
        /// The box stays axis-aligned: rotation is ignored, and only offset and lossyScale count. A
        /// 1 by 1 box at scale (2, 3) spans 1 and 1.5 either side of its centre. Unity's box turns
        /// with its transform.
        /// </summary>
        internal override bool Contains(Vector2 p)
        {
            Vector3 c = center; Vector2 h = halfSize;
            return Math.Abs(p.x - c.x) <= h.x && Math.Abs(p.y - c.y) <= h.y;
        }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override bool IsCircle { get { return true; } }
        internal override Vector2 halfSize { get { return new Vector2(worldRadius, worldRadius); } }
        internal override bool Contains(Vector2 p)
        {
            Vector3 c = center; float dx = p.x - c.x, dy = p.y - c.y, r = worldRadius;
            return dx * dx + dy * dy <= r * r;
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
    }

    public static class Physics2D
    {
        /// <summary>With a zero direction: the collider containing the point (the nearest in z, then the newest).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D { collider = ColliderAt(origin) }; }

        internal static Collider2D ColliderAt(Vector2 p)
        {
            Collider2D best = null;
            foreach (Collider2D c in EngineHost.colliders)
                if (c.Live && c.Contains(p) && (best == null || c.transform.position.z <= best.transform.position.z)) best = c;
            return best;
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            Vector3 ca = a.center, cb = b.center;
            if (a.IsCircle && b.IsCircle)
            {
                float r = a.halfSize.x + b.halfSize.x, dx = ca.x - cb.x, dy = ca.y - cb.y;
                return dx * dx + dy * dy <= r * r;
            }
            if (a.IsCircle || b.IsCircle)
            {
                Collider2D circle = a.IsCircle ? a : b, box = a.IsCircle ? b : a;
                Vector3 cc = circle.center, bc = box.center; Vector2 h = box.halfSize;
                float nx = Math.Max(bc.x - h.x, Math.Min(cc.x, bc.x + h.x)), ny = Math.Max(bc.y - h.y, Math.Min(cc.y, bc.y + h.y));
                float r = circle.halfSize.x;
                return (cc.x - nx) * (cc.x - nx) + (cc.y - ny) * (cc.y - ny) <= r * r;
            }
            Vector2 ha = a.halfSize, hb = b.halfSize;
            return Math.Abs(ca.x - cb.x) <= ha.x + hb.x && Math.Abs(ca.y - cb.y) <= ha.y + hb.y;
        }

        static bool Listens(Collider2D c)
        {
            foreach (Component m in c.gameObject.components)
                if (m is MonoBehaviour b && (EngineHost.FindMethod(b.GetType(), "OnTriggerEnter2D") != null
                    || EngineHost.FindMethod(b.GetType(), "OnTriggerExit2D") != null)) return true;
            return false;
        }

        /// <summary>Sends OnTriggerEnter2D/Exit2D to objects whose behaviours listen, when a trigger starts or stops overlapping.</summary>
        internal static void StepTriggers(HashSet<(Collider2D, Collider2D)> touching)
        {
            List<Collider2D> all = EngineHost.colliders.Where(c => c.Live).ToList();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            foreach (Collider2D a in all)
            {
                if (!Listens(a)) continue;
                foreach (Collider2D b in all)
                    if (b.gameObject != a.gameObject && (a.isTrigger || b.isTrigger) && Overlap(a, b)) now.Add((a, b));
            }
            foreach ((Collider2D, Collider2D) pair in now)
                if (!touching.Contains(pair)) EngineHost.SendMessage(pair.Item1.gameObject, "OnTriggerEnter2D", pair.Item2);
            foreach ((Collider2D, Collider2D) pair in touching.ToArray())
                if (!now.Contains(pair) && !pair.Item1.destroyed && pair.Item1.gameObject.activeInHierarchy)
                    EngineHost.SendMessage(pair.Item1.gameObject, "OnTriggerExit2D", pair.Item2);
            touching.Clear();
            touching.UnionWith(now);
        }
    }

    /// <summary>Animator parameters, and clips that call a method on the object when they end.</summary>
    public class Animator : Behaviour
    {
        /// <summary>
        /// A clip here is only a timer: SetBool(parameter, true) or activation (for "enable")
        /// starts it, and at zero the named method is sent. Unity plays clips from a controller's
        /// state machine.
        /// </summary>
        [Serializable] public class Clip { public string parameter; public float seconds; public string method; internal float left = -1; }
        public List<Clip> clips = new List<Clip>();
        public float speed = 1f;
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public void AddClip(string parameter, float seconds, string method)
        {
            clips.Add(new Clip { parameter = parameter, seconds = seconds, method = method });
            if (parameter == "enable" && gameObject != null && gameObject.activeInHierarchy) Begin("enable");
        }
        public void SetBool(string name, bool value) { parameters[name] = value; if (value) Begin(name); }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

        void Begin(string parameter) { foreach (Clip c in clips) if (c.parameter == parameter) c.left = c.seconds; }
        internal void Activated(bool active)
        {
            if (active) Begin("enable");
            else foreach (Clip c in clips) c.left = -1;
        }
        internal void Step(float dt)
        {
            if (destroyed || !enabledField || !gameObject.activeInHierarchy) return;
            foreach (Clip c in clips.ToArray())
            {
                if (c.left < 0) continue;
                c.left -= dt * speed;
                if (c.left <= 0)
                {
                    c.left = -1;
                    EngineHost.SendMessage(gameObject, c.method);
                }
            }
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public int playCount;
        public void Play() { playCount++; }
    }

    public class Texture : Object { public int width { get; protected set; } public int height { get; protected set; } }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
        public static RenderTexture active;
    }
    public class Texture2D : Texture
    {
        readonly byte[] pixels;
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width; this.height = height; pixels = new byte[width * height * 4];
        }
        /// <summary>
        /// Copies nothing, so the pixels stay zero and EncodeToPNG gives a transparent black image.
        /// Unity reads from the active render target.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply(bool updateMipmaps) { }

        /// <summary>A real PNG file of the image (blank: nothing is rendered here).</summary>
        public byte[] EncodeToPNG()
        {
            MemoryStream raw = new MemoryStream();
            for (int y = 0; y < height; y++) { raw.WriteByte(0); raw.Write(pixels, y * width * 4, width * 4); }
            MemoryStream z = new MemoryStream();
            using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Fastest, true)) raw.WriteTo(zs);
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, width); BigEndian(header, 4, height);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BigEndian(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] len = new byte[4]; BigEndian(len, 0, data.Length); s.Write(len, 0, 4);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            crc ^= 0xFFFFFFFF;
            byte[] c = new byte[4]; BigEndian(c, 0, (int)crc); s.Write(c, 0, 4);
        }
    }
}
