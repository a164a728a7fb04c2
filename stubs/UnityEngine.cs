// Stand-in for the Unity engine's scripting API (UnityEngine and UnityEngine.SceneManagement): only the members
// that the scripts in src/ call. It holds the engine's state; host/ runs the frames, coroutines and scenes on it.
// A child or component that the scripts ask of a transform and that a scene would have held is made on demand.
// PlayerPrefs last between runs in the file that the host names (host/ keeps one under its build output).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b) { return Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true; }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>
        /// Unlike Unity, which destroys at the end of the frame, this stub acts at once: the object
        /// is dead, detached and its scripts have had OnDestroy before the call returns.
        /// </summary>
        public static void Destroy(Object o)
        {
            if (!Alive(o)) return;
            GameObject go = o as GameObject;
            if (go == null) { o.destroyed = true; ((Component)o).gameObject.components.Remove((Component)o); (o as MonoBehaviour)?.Send("OnDestroy"); return; }
            go.destroyed = true;
            GameObject.all.Remove(go);
            foreach (Component c in go.components.ToList()) { c.destroyed = true; (c as MonoBehaviour)?.Send("OnDisable"); (c as MonoBehaviour)?.Send("OnDestroy"); }
            foreach (Transform child in go.transform.children.ToList()) Destroy(child.gameObject);
            go.transform.SetParent(null);
        }

        public static void DontDestroyOnLoad(Object o) { (o as GameObject ?? ((Component)o).gameObject).keep = true; }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform as its transform here, where Unity gives a plain
            // Transform to objects that are not UI ones.
            AddComponent<RectTransform>();
            all.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        /// <summary>
        /// Unlike Unity, SetActive sends no OnEnable or OnDisable to the object's scripts.
        /// </summary>
        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        internal Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
        /// <summary>
        /// Unlike Unity, which returns null, a missing component is added and returned, so the
        /// result is never null.
        /// </summary>
        internal Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType) ?? AddComponent(type); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

        public T GetComponentInParent<T>() where T : Component
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.components.OfType<T>().FirstOrDefault();
                if (found != null) return found;
            }
            return gameObject.AddComponent<T>();
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            if (routine.MoveNext()) Coroutine.running.Add(c);
            return c;
        }

        // Calls one of Unity's messages (Awake, Start, Update, OnApplicationPause...) when the script has it.
        internal void Send(string message, params object[] args)
        {
            MethodInfo m = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null && m.GetParameters().Length == args.Length) m.Invoke(this, args);
        }
    }

    public sealed class Coroutine
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field here: setting it moves no children, whereas Unity's position is the world
        /// position and carries the children along.
        /// </summary>
        public Vector3 position;
        public Vector3 eulerAngles;
        public Transform parent { get; private set; }
        internal readonly List<Transform> children = new List<Transform>();

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            while (children.Count <= index) new GameObject(children.Count.ToString()).transform.SetParent(this);
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            if (parent != null) parent.children.Remove(this);
            else GameObject.all.Remove(gameObject);
            parent = newParent;
            if (parent != null) parent.children.Add(this);
            else if (!gameObject.destroyed) GameObject.all.Add(gameObject);
        }

        public void Rotate(Vector3 eulers) { eulerAngles = eulerAngles + eulers; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f), anchorMax = new Vector2(0.5f, 0.5f);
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
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 to = target - current;
            float dist = to.magnitude;
            if (dist <= maxDistanceDelta || dist == 0f) return target;
            return current + to * (maxDistanceDelta / dist);
        }

        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
        public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
    }

    // A blank placeholder: there is no art here.
    public class Sprite : Object
    {
    }

    public class SerializeField : Attribute
    {
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes in this stub; in Unity these are read-only and give the device's screen.
        /// </summary>
        public static int width = 1080, height = 1920;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Escape
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Application
    {
        internal static bool quit;
        /// <summary>
        /// Only sets a flag here, where Unity closes the player.
        /// </summary>
        public static void Quit() { quit = true; }
    }

    // Kept in a JSON file from one run to the next, as on a phone, when the host names one; else in memory.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();
        static string file;

        internal static void Load(string path)
        {
            file = path;
            prefs.Clear();
            if (path != null && File.Exists(path)) JsonConvert.PopulateObject(File.ReadAllText(path), prefs);
        }

        static void Save() { if (file != null) File.WriteAllText(file, JsonConvert.SerializeObject(prefs)); }

        public static bool HasKey(string key) { return prefs.ContainsKey(key); }
        public static string GetString(string key) { string v; return prefs.TryGetValue(key, out v) ? v : string.Empty; }
        /// <summary>
        /// Every change is written to the file at once, where Unity writes on PlayerPrefs.Save or
        /// on quitting.
        /// </summary>
        public static void SetString(string key, string value) { prefs[key] = value; Save(); }
        public static void DeleteAll() { prefs.Clear(); Save(); }
    }

    public static class Debug
    {
        internal static readonly List<string> lines = new List<string>();
        public static void Log(object message) { Write(message); }
        public static void LogError(object message) { Write(message); }
        static void Write(object message)
        {
            lock (lines) { lines.Add(message + ""); if (lines.Count > 500) lines.RemoveAt(0); }
            Console.Error.WriteLine(message);
        }
    }

    // Unity's JsonUtility writes and reads public fields under their own names; a key that is missing keeps the
    // value that the class's parameterless constructor set. Newtonsoft.Json does the work.
    public static class JsonUtility
    {
        sealed class PublicFields : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type type)
            {
                // Private fields marked SerializeField are left out, though Unity's JsonUtility
                // writes them.
                return type.GetFields(BindingFlags.Public | BindingFlags.Instance).Cast<MemberInfo>().ToList();
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings { ContractResolver = new PublicFields() };

        public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj, settings); }
        public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
    }

    // A real HTTP GET. As in Unity, an address without a scheme gets http:// in front; error is null on success.
    // Requests go through the proxy that the http_proxy setting names.
    public class WWW : IDisposable
    {
        readonly Task<string> request;

        public WWW(string url)
        {
            request = Get(url.Contains("://") ? url : "http://" + url);
        }

        static async Task<string> Get(string url)
        {
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
            if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
            using (HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) })
            {
                HttpResponseMessage response = await client.GetAsync(url);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return request.IsCompletedSuccessfully ? request.Result : string.Empty; } }
        public string error { get { return request.IsFaulted ? request.Exception.GetBaseException().Message : request.IsCanceled ? "timed out" : null; } }
        /// <summary>
        /// Does nothing here, while Unity's Dispose aborts a request that is still running.
        /// </summary>
        public void Dispose() { }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    // LoadScene takes effect at the next frame, when the host builds the scene.
    public static class SceneManager
    {
        internal static string active = string.Empty, pending;
        public static Scene GetActiveScene() { return new Scene { name = active }; }
        public static void LoadScene(string sceneName) { pending = sceneName; }
    }
}

namespace UnityEngine.EventSystems { }
namespace UnityEngine.Networking { }
