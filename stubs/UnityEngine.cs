// Stand-in for the Unity engine (UnityEngine), not Unity's code: the members the game's scripts call,
// a player loop that the host steps (PlayerLoop), Input that the host feeds, PlayerPrefs in memory
// (a host may keep them in a file), and a text view in place of the renderer (TextView).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Text.Json;
using UnityEngine.Events;

// namespaces the scripts only name in a using
namespace UnityEngine.Networking { class UnityWebRequest { } }
namespace UnityEngine.SocialPlatforms { interface ILocalUser { } }

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }

        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }

        // a copy whose calls on objects of an instantiated tree go to their clones
        internal UnityEvent remapped(Dictionary<Object, Object> map)
        {
            UnityEvent copy = (UnityEvent)MemberwiseClone();
            copy.calls = calls.Select(c => c.Target is Object o && map.ContainsKey(o)
                ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), map[o], c.Method) : c).ToList();
            return copy;
        }
    }
}

namespace UnityEngine
{
    public class HideInInspector : Attribute { }

    public class Object
    {
        internal static List<Object> all = new List<Object>();
        public string name;

        public Object() { all.Add(this); }

        /// <summary>
        /// The copy keeps the original's name, where Unity adds (Clone). Its behaviours Awake at
        /// the next Step, not during Instantiate.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            clone(original as GameObject ?? ((Component)(Object)original).gameObject, map);
            foreach (Object copy in map.Values)
                for (Type type = copy.GetType(); type != typeof(Object); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(copy);
                        if (value is Object o && map.TryGetValue(o, out Object mapped)) field.SetValue(copy, mapped);
                        else if (value is UnityEvent e) field.SetValue(copy, e.remapped(map));
                    }
            return (T)map[original];
        }

        static GameObject clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { active = source.active };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            foreach (Component component in source.components.Where(c => c != source.transform))
            {
                var copy = (Component)component.MemberwiseClone();
                if (copy is Behaviour b) b.awoken = b.started = false;
                all.Add(copy);
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (Transform child in source.transform.children)
                clone(child.gameObject, map).transform.SetParent(go.transform, false);
            return go;
        }

        /// <summary>
        /// Removal is immediate, not at the end of the frame. A destroyed object still does not
        /// equal null here, unlike in Unity, and a destroyed component stays in its GameObject's
        /// component list.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject go)
            {
                go.transform.SetParent(null);
                foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
                all.RemoveAll(o => o == go || go.components.Contains(o));
            }
            all.Remove(obj);
        }
    }

    public enum PrimitiveType { Sphere, Cube }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        public Transform transform;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            // Every GameObject gets a RectTransform here, where Unity gives a plain Transform.
            transform = AddComponent<RectTransform>();
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Only the flag is set: there is no OnEnable or OnDisable, and Awake of newly active
        /// behaviours waits for the next Step.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // Awake of an added behaviour runs at the next Step, not inside AddComponent as in
            // Unity, so fields set right after this call are in place before Awake.
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a MeshRenderer is added, while Unity's primitives also get a MeshFilter and a
            // collider.
            go.AddComponent<MeshRenderer>().material = new Material();
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        internal bool awoken, started;
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { PlayerLoop.later(time, () => call(methodName), this, methodName); }

        public void CancelInvoke(string methodName) { PlayerLoop.timers.RemoveAll(t => t.owner == this && t.name == methodName); }

        internal object call(string methodName) =>
            GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public class Transform : Component
    {
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Parent rotation and scale are ignored; positions simply add up.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// The rect starts at 0,0 with sizeDelta as its size. Unity's rect is offset by the pivot
        /// and sized by the anchors too.
        /// </summary>
        public Rect rect => new Rect(0, 0, sizeDelta.x, sizeDelta.y);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static bool operator ==(Vector3 a, Vector3 b) => Distance(a, b) < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public static float Distance(Vector3 a, Vector3 b) => (float)Math.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y) + (a.z - b.z) * (a.z - b.z));
        public override bool Equals(object other) => other is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
        public static int RoundToInt(float f) => (int)Math.Round(f);
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    public class TrailRenderer : Component
    {
        public Color startColor;
    }

    public class ParticleSystem : Component
    {
        public void Play() { Debug.Log("[ParticleSystem] Play " + gameObject.name); }
    }

    public class Camera : Behaviour
    {
        public static Camera main { get; private set; }
        /// <summary>
        /// The last Camera created becomes main, where Unity looks for the camera tagged
        /// MainCamera.
        /// </summary>
        public Camera() { main = this; }
    }

    public class Animation : Behaviour { }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Rect rect;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { rect = rect };
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object =>
            new TextAsset { name = path, text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt")) } as T;

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.all.OfType<T>().ToArray();
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Debug.Log("[AudioSource] PlayOneShot " + clip.name); }
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("[Handheld] Vibrate"); }
    }

    public enum KeyCode { E, N, Q, S, W }

    public static class Input
    {
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool down, held, up;
        public static Vector3 mousePosition { get; private set; }

        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
        /// <summary>
        /// The button number is ignored.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => down;
        public static bool GetMouseButton(int button) => held;
        public static bool GetMouseButtonUp(int button) => up;

        // the host's touches and keys, each for the next frame
        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void Touch(Vector3 position) { down = !held; held = true; mousePosition = position; }
        public static void Release() { held = false; up = true; }

        internal static void endFrame() { keysDown.Clear(); down = up = false; }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1080x1920 screen.
        /// </summary>
        public static int width => 1080;
        public static int height => 1920;
    }

    public static class Time
    {
        public static float time { get; internal set; }
    }

    public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, OSXPlayer }

    public static class Application
    {
        public static int targetFrameRate;
        public static string identifier => "com.roller.paint";
        public static RuntimePlatform platform { get; internal set; } = RuntimePlatform.LinuxPlayer;

        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string file;

        public static int GetInt(string key, int defaultValue = 0) => prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static string GetString(string key, string defaultValue = "") => prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetString(string key, string value) { prefs[key] = value; }
        public static void DeleteAll() { prefs.Clear(); }
        public static void Save() { if (file != null) File.WriteAllText(file, JsonSerializer.Serialize(prefs)); }

        // the host's file, read now and written by Save
        public static void UseFile(string path)
        {
            file = path;
            prefs.Clear();
            if (!File.Exists(path)) return;
            foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
                prefs[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine("log: " + message); }
    }

    public static class ScreenCapture
    {
        /// <summary>
        /// Writes the text view, not a PNG image.
        /// </summary>
        public static void CaptureScreenshot(string filename) { File.WriteAllText(filename, TextView.Render()); }
    }

    public static class JsonUtility
    {
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
    }

    // a GET on a real HttpClient, done before the coroutine's next frame; follows http_proxy
    public class WWW
    {
        public string text, error;
        public Texture2D texture;

        /// <summary>
        /// The request completes in the constructor, blocking, instead of running in the
        /// background. Only PNG bodies give a texture, sized from the header, where Unity's WWW
        /// also decodes JPG.
        /// </summary>
        public WWW(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy), Proxy = string.IsNullOrEmpty(proxy) ? null : new WebProxy(proxy) };
            using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(5) };
            try
            {
                byte[] bytes = client.GetByteArrayAsync(url).Result;
                text = Encoding.UTF8.GetString(bytes);
                if (bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
                    texture = new Texture2D(bigEndian(bytes, 16), bigEndian(bytes, 20));
            }
            catch (Exception e)
            {
                error = e.GetBaseException().Message;
            }
        }

        static int bigEndian(byte[] b, int i) => b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3];
    }

    // the host's side of the engine: steps frames of 1/60 s
    public static class PlayerLoop
    {
        internal class Timer { public float due; public Action action; public object owner; public string name; }

        internal static List<Timer> timers = new List<Timer>();
        static List<IEnumerator> coroutines = new List<IEnumerator>();

        internal static void later(float delay, Action action, object owner = null, string name = null)
        {
            timers.Add(new Timer { due = Time.time + delay, action = action, owner = owner, name = name });
        }

        // true while something that moves the board runs, or a timer falls due within that many seconds
        public static bool Busy(float seconds) =>
            DG.Tweening.DOTween.running.Any(t => t.target is Transform) || timers.Any(t => t.due <= Time.time + seconds);

        public static void Step()
        {
            List<MonoBehaviour> live = Object.all.OfType<MonoBehaviour>().Where(b => b.gameObject.activeInHierarchy).ToList();
            foreach (MonoBehaviour b in live.Where(b => !b.awoken).ToList())
            {
                b.awoken = true;
                b.call("Awake");
            }
            foreach (MonoBehaviour b in live.Where(b => !b.started && b.enabled).ToList())
            {
                b.started = true;
                // Only a Start that returns IEnumerator runs as a coroutine. Each yield waits
                // exactly one frame whatever it returns, so WaitForSeconds does not wait its time.
                if (b.call("Start") is IEnumerator routine) coroutines.Add(routine);
            }
            foreach (MonoBehaviour b in live.Where(b => b.enabled && Object.all.Contains(b)).ToList()) b.call("Update");
            // Time advances by a fixed 1/60 s per frame, not by real time.
            Time.time += 1f / 60f;
            foreach (Timer t in timers.Where(t => t.due <= Time.time).ToList())
            {
                timers.Remove(t);
                t.action();
            }
            foreach (IEnumerator c in coroutines.ToList())
                if (!c.MoveNext()) coroutines.Remove(c);
            DG.Tweening.DOTween.tick(1f / 60f);
            Input.endFrame();
        }

        // a new scene: no objects, timers, coroutines or tweens, time at 0
        public static void Reset()
        {
            Object.all.Clear();
            timers.Clear();
            coroutines.Clear();
            DG.Tweening.DOTween.running.Clear();
            Time.time = 0;
            Input.Release();
            Input.endFrame();
        }
    }

    // the renderer's stand-in: one character a cell, seen from above, by the colour of the top MeshRenderer
    public static class TextView
    {
        public static Transform marked;
        public static Dictionary<Color, char> legend = new Dictionary<Color, char>();

        public static string Render()
        {
            var top = new Dictionary<(int x, int z), MeshRenderer>();
            foreach (MeshRenderer r in Object.all.OfType<MeshRenderer>().Where(r => r.gameObject.activeInHierarchy))
            {
                var cell = (Mathf.RoundToInt(r.transform.position.x), Mathf.RoundToInt(r.transform.position.z));
                if (!top.TryGetValue(cell, out MeshRenderer seen) || r.transform.position.y > seen.transform.position.y) top[cell] = r;
            }
            if (top.Count == 0) return "";
            var chars = top.ToDictionary(p => p.Key, p => isMarked(p.Value.transform) ? '@' : charOf(p.Value.material.color));
            var view = new StringBuilder();
            for (int z = top.Keys.Max(k => k.z); z >= top.Keys.Min(k => k.z); z--)
            {
                for (int x = top.Keys.Min(k => k.x); x <= top.Keys.Max(k => k.x); x++)
                    view.Append(chars.TryGetValue((x, z), out char c) ? c : ' ');
                view.AppendLine();
            }
            MeshRenderer ball = top.Values.FirstOrDefault(r => isMarked(r.transform));
            view.Append("@ ball" + (ball == null ? "" : " " + hex(ball.material.color)));
            foreach (var pair in legend.Where(p => chars.ContainsValue(p.Value)))
                view.Append($"  {pair.Value} {hex(pair.Key)}");
            return view.AppendLine().ToString();
        }

        static string hex(Color c) => $"{(int)(c.r * 255):X2}{(int)(c.g * 255):X2}{(int)(c.b * 255):X2}";

        static bool isMarked(Transform t) => t != null && (t == marked || isMarked(t.parent));

        static char charOf(Color color)
        {
            if (!legend.TryGetValue(color, out char c)) legend[color] = c = (char)('a' + legend.Count(p => char.IsLower(p.Value)));
            return c;
        }
    }
}
