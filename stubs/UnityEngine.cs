// Stand-in for the Unity engine (namespace UnityEngine): Unity is the host program of these scripts
// and is not on this machine. It holds only the members that the scripts call, without rendering,
// plus EngineLoop, which does the engine's player loop: Awake on every object, then Start, then
// Update each frame on active objects, and delivery of events to an object's components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        internal bool destroyed;

        public static T FindObjectOfType<T>() where T : Object
        {
            return EngineLoop.Find<T>();
        }

        // As in the engine, an object of a scene that was unloaded compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private bool active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            AddComponent<Transform>();
            EngineLoop.Register(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }
        internal List<Component> Components { get { return components; } }

        public void SetActive(bool value) { active = value; }

        public T AddComponent<T>() where T : Component
        {
            var c = (T)Activator.CreateInstance(typeof(T));
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    public class Transform : Component
    {
        private Transform parentTf;
        private readonly List<Transform> children = new List<Transform>();
        public Vector3 position;

        public Transform parent { get { return parentTf; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p)
        {
            if (parentTf != null) parentTf.children.Remove(this);
            parentTf = p;
            if (p != null) p.children.Add(this);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool blocksRaycasts = true;
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>
    /// Sound is a device: this source keeps the clip it plays; a one-shot sound is not kept.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = clip != null; }
        public void PlayOneShot(AudioClip shot) { }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color green { get { return new Color(0f, 1f, 0f); } }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public static class Mathf
    {
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
        public static int Clamp(int value, int min, int max) { return value < min ? min : value > max ? max : value; }
        public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static int Abs(int value) { return Math.Abs(value); }
    }

    public static class Random
    {
        private static System.Random rnd = new System.Random();

        public static void InitState(int seed) { rnd = new System.Random(seed); }
        public static float value { get { return (float)rnd.NextDouble(); } }
        /// <summary>Integers: max is excluded; with max not above min the result is min.</summary>
        public static int Range(int min, int max) { return max <= min ? min : rnd.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Saved key/value pairs, kept in prefs.json in <see cref="folder"/> so that they outlive the
    /// program. The folder comes from PREFS_DIR, else the user's application data folder.
    /// </summary>
    public static class PlayerPrefs
    {
        public static string folder = Environment.GetEnvironmentVariable("PREFS_DIR")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dngn-prefs");

        private static string FilePath { get { return Path.Combine(folder, "prefs.json"); } }

        private static Dictionary<string, string> Load()
        {
            if (!File.Exists(FilePath)) return new Dictionary<string, string>();
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath));
        }

        private static void Store(Dictionary<string, string> prefs)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(prefs));
        }

        public static void SetString(string key, string value)
        {
            var prefs = Load();
            prefs[key] = value;
            Store(prefs);
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Load().TryGetValue(key, out value) ? value : defaultValue;
        }

        public static bool HasKey(string key) { return Load().ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            var prefs = Load();
            if (prefs.Remove(key)) Store(prefs);
        }
    }

    /// <summary>
    /// Writes and reads the fields of an object as JSON (public fields and [SerializeField] ones,
    /// no properties), as the engine's serializer does.
    /// </summary>
    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions
        {
            IncludeFields = true,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { FieldsOnly } },
        };

        private static void FieldsOnly(JsonTypeInfo info)
        {
            if (info.Kind != JsonTypeInfoKind.Object) return;
            foreach (var p in info.Properties.Where(p => !(p.AttributeProvider is FieldInfo)).ToList())
            {
                info.Properties.Remove(p);
            }
        }

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Field)] public class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    [AttributeUsage(AttributeTargets.Method)] public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

    /// <summary>
    /// The engine's player loop for one scene at a time: NewScene unloads the objects made so far,
    /// Boot wakes the new ones, Frame runs one frame and Send delivers an event.
    /// </summary>
    public static class EngineLoop
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();

        internal static void Register(GameObject go) { objects.Add(go); }

        internal static T Find<T>() where T : Object
        {
            return objects.SelectMany(x => x.Components).OfType<T>().FirstOrDefault();
        }

        public static void NewScene()
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                go.Components.ForEach(c => c.destroyed = true);
            }
            objects.Clear();
        }

        /// <summary>Awake on every behaviour, then Start on those of active objects.</summary>
        public static void Boot() { RunPending(); }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            RunPending();
            foreach (var mb in Behaviours().Where(x => x.started && x.gameObject.activeInHierarchy).ToList())
            {
                Call(mb, 2);
            }
            RunPending();
        }

        /// <summary>
        /// Calls each component of T on the object, if the object is active and no canvas group
        /// above it blocks pointer input. Returns whether it was delivered.
        /// </summary>
        public static bool Send<T>(GameObject go, Action<T> call)
        {
            RunPending();
            if (go == null || !go.activeInHierarchy || IsBlocked(go.transform)) return false;
            foreach (var handler in go.Components.OfType<T>().ToList())
            {
                call(handler);
            }
            RunPending();
            return true;
        }

        private static bool IsBlocked(Transform tf)
        {
            for (; tf != null; tf = tf.parent)
            {
                var cg = tf.GetComponent<CanvasGroup>();
                if (cg != null && !cg.blocksRaycasts) return true;
            }
            return false;
        }

        private static IEnumerable<MonoBehaviour> Behaviours()
        {
            return objects.SelectMany(x => x.Components).OfType<MonoBehaviour>();
        }

        // Repeats until no behaviour is left to wake or start, since a Start may show other objects.
        private static void RunPending()
        {
            bool changed = true;
            while (changed)
            {
                changed = false;
                foreach (var mb in Behaviours().Where(x => !x.awoken).ToList())
                {
                    mb.awoken = true;
                    Call(mb, 0);
                    changed = true;
                }
                foreach (var mb in Behaviours().Where(x => !x.started && x.gameObject.activeInHierarchy).ToList())
                {
                    mb.started = true;
                    Call(mb, 1);
                    changed = true;
                }
            }
        }

        // 0 = Awake, 1 = Start, 2 = Update, looked up down the class chain as the engine does.
        private static void Call(MonoBehaviour mb, int message)
        {
            MethodInfo[] found;
            if (!messages.TryGetValue(mb.GetType(), out found))
            {
                found = new[] { "Awake", "Start", "Update" }.Select(n => FindMessage(mb.GetType(), n)).ToArray();
                messages[mb.GetType()] = found;
            }
            if (found[message] != null) found[message].Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        private static MethodInfo FindMessage(Type type, string name)
        {
            for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                var m = type.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null) return m;
            }
            return null;
        }
    }
}
