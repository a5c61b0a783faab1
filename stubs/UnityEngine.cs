// Stand-in for the Unity engine: objects, components, their lifecycle messages, frames, time and
// PlayerPrefs, with only the members that the game calls. There is no rendering, input device or
// sound output. Engine, at the bottom, is the stand-in's own class, not Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b) { return (!a && !b) || (a && ReferenceEquals(a, b)); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !this); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static T Instantiate<T>(T original) where T : Object
        {
            // Unity copies a GameObject or component with its hierarchy into the scene; this
            // overload returns only a shallow memberwise copy of the object itself.
            return (T)original.MemberwiseClone();
        }

        /// <summary>
        /// Copies the object's GameObject with its children and components; every reference into
        /// the copied tree, in fields, arrays, lists and UnityEvent listeners, points at the copy.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (!(pair.Key is Component) || pair.Key is Transform) continue;
                // Only public fields are copied; non-public ones keep their defaults in the copy,
                // even where Unity would serialize them through SerializeField.
                for (Type t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            }
            // worldPositionStays is ignored; position and rotation were already copied unchanged
            // in CloneTree.
            copy.transform.parentField = parent;
            parent?.children.Add(copy.transform);
            if (copy.activeInHierarchy) copy.SendActive(true);
            return (T)map[original];
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
                return map.TryGetValue(o, out Object mapped) ? mapped : o;
            // Listeners added at runtime are copied and remapped here, while Unity's Instantiate
            // copies only persistent listeners.
            if (value is UnityEvent e)
                return e.Remapped(map);
            if (value is Array a)
            {
                Array copy = (Array)a.Clone();
                for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }

        public static void Destroy(Object o)
        {
            Engine.pendingDestroys.Add(o);
        }

        public static void DestroyImmediate(Object o)
        {
            // No OnDestroy is ever sent, unlike Unity; behaviours get only OnDisable, through
            // SetActive(false).
            if (!o) return;
            if (o is GameObject go)
            {
                go.SetActive(false);
                go.transform.parent = null;
                go.MarkDestroyed();
            }
            else if (o is Component c)
            {
                if (c is Behaviour b) b.enabled = false;
                c.gameObject.components.Remove(c);
                c.destroyed = true;
            }
            else
            {
                o.destroyed = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool _active = true;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return _active; } }
        public bool activeInHierarchy
        {
            get { return _active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            _active = value;
            if (was != activeInHierarchy) SendActive(activeInHierarchy);
        }

        /// <summary>
        /// Awake (once) and OnEnable as the tree becomes active in the hierarchy; OnDisable as it
        /// stops. Children that are inactive themselves are skipped.
        /// </summary>
        internal void SendActive(bool active)
        {
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
            {
                if (b.destroyed || activeInHierarchy != active) continue;
                if (active) b.Activate();
                else if (b.awoken && b.enabled) Engine.Send(b, "OnDisable");
            }
            foreach (Transform child in transform.children.ToList())
                if (child.gameObject.activeSelf) child.gameObject.SendActive(active);
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform.children.ToList()) child.gameObject.MarkDestroyed();
            Engine.objects.Remove(this);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name) { _active = _active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            foreach (Component c in components.Skip(1))
            {
                var cc = (Component)Activator.CreateInstance(c.GetType());
                cc.gameObject = copy;
                if (c is Behaviour b) ((Behaviour)cc).enabledField = b.enabledField;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children)
            {
                GameObject childCopy = child.gameObject.CloneTree(map);
                childCopy.transform.parentField = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (c is Behaviour b && activeInHierarchy) b.Activate();
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null) found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public static GameObject Find(string name)
        {
            // A name with '/' is not read as a hierarchy path, as Unity would read it.
            return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T GetComponentInParent<T>()
        {
            T found = GetComponent<T>();
            return found != null || transform.parent == null ? found : transform.parent.GetComponentInParent<T>();
        }
    }

    public class Transform : Component
    {
        /// <summary>
        /// World position only: unlike Unity, children do not move with their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();

        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform parent
        {
            get { return parentField; }
            set
            {
                bool was = gameObject.activeInHierarchy;
                parentField?.children.Remove(this);
                parentField = value;
                value?.children.Add(this);
                if (was != gameObject.activeInHierarchy) gameObject.SendActive(!was);
            }
        }
    }

    public class Behaviour : Component
    {
        internal bool enabledField = true;
        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return enabledField; }
            set
            {
                if (enabledField == value) return;
                enabledField = value;
                if (gameObject.activeInHierarchy && awoken) Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        internal bool isActiveAndEnabled { get { return !destroyed && enabledField && gameObject.activeInHierarchy; } }

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Engine.Send(this, "Awake");
            }
            if (isActiveAndEnabled) Engine.Send(this, "OnEnable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            if (routine.MoveNext()) Engine.coroutines.Add(c);
            return c;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class WaitForEndOfFrame
    {
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera; there are no tags here, so
        /// whichever enabled camera is found first is returned.
        /// </summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); } }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop; in Unity a non-looping clip stops by itself at its end.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Sprite : Object
    {
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * Mathf.Clamp01(t); }
        public override string ToString() { return FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})"); }
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

        public static Quaternion Euler(Vector3 degrees)
        {
            double r = Math.PI / 360;
            double cx = Math.Cos(degrees.x * r), sx = Math.Sin(degrees.x * r);
            double cy = Math.Cos(degrees.y * r), sy = Math.Sin(degrees.y * r);
            double cz = Math.Cos(degrees.z * r), sz = Math.Sin(degrees.z * r);
            return new Quaternion((float)(cy * sx * cz + sy * cx * sz), (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz), (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float sign = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
            var q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t,
                a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float t) { return t < 0 ? 0 : t > 1 ? 1 : t; }
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
        public static int Min(int a, int b) { return Math.Min(a, b); }
        public static int Max(int a, int b) { return Math.Max(a, b); }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1, 1); } }
    }

    public struct Color32
    {
        public byte r, g, b, a;
        public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Each frame is a fixed 0.02 s instead of measured real time, so deltaTime is 0.02 ×
        /// timeScale.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
        public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
    }

    public static class Application
    {
        /// <summary>
        /// Stored only; it does not change the frame time here.
        /// </summary>
        public static int targetFrameRate { get; set; }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
        public static int Range(int min, int max) { return random.Next(min, max); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> values = new Dictionary<string, int>();
        internal static string file;

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }

        public static void Save()
        {
            // Without a file from Engine.UsePrefsFile nothing is written, and values last only as
            // long as the process, unlike Unity.
            if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspector : Attribute
    {
    }

    /// <summary>
    /// The stand-in's own: runs frames in Unity's order, keeps the scene builders that
    /// SceneManager.LoadScene calls, and names the file that PlayerPrefs are saved to.
    /// </summary>
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        public static void SetScene(int index, Action build) { scenes[index] = build; }

        /// <summary>PlayerPrefs.Save writes to this file from now on; what it holds is read now.</summary>
        public static void UsePrefsFile(string path)
        {
            PlayerPrefs.file = path;
            if (File.Exists(path))
                foreach (string[] kv in File.ReadAllLines(path).Select(l => l.Split('=')))
                    PlayerPrefs.values[kv[0]] = int.Parse(kv[1]);
        }

        internal static void Send(Behaviour target, string message)
        {
            if (!messages.TryGetValue((target.GetType(), message), out MethodInfo m))
            {
                for (Type t = target.GetType(); m == null && t != typeof(Behaviour); t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                messages[(target.GetType(), message)] = m;
            }
            m?.Invoke(target, null);
        }

        /// <summary>
        /// Pending Starts, Update, coroutines waiting on null, LateUpdate, pending destroys, then
        /// coroutines waiting on WaitForEndOfFrame.
        /// </summary>
        public static void RunFrame()
        {
            List<Behaviour> live = objects.SelectMany(g => g.components.OfType<Behaviour>()).ToList();
            foreach (Behaviour b in live.Where(b => !b.started))
            {
                if (!b.isActiveAndEnabled) continue;
                b.started = true;
                Send(b, "Start");
            }
            foreach (Behaviour b in live.Where(b => b.started).ToList())
                if (b.isActiveAndEnabled) Send(b, "Update");
            Resume(false);
            foreach (Behaviour b in live.Where(b => b.started))
                if (b.isActiveAndEnabled) Send(b, "LateUpdate");
            foreach (Object o in pendingDestroys.ToList()) Object.DestroyImmediate(o);
            pendingDestroys.Clear();
            Resume(true);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                // Any yielded value but WaitForEndOfFrame resumes on the next frame; a yielded
                // coroutine or wait object is not waited on as in Unity.
                if (!c.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(c);
                else if ((c.routine.Current is WaitForEndOfFrame) == endOfFrame && !c.routine.MoveNext())
                    coroutines.Remove(c);
            }
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) RunFrame();
        }

        internal static void LoadScene(int index)
        {
            // The load happens at once, inside the call, while Unity's LoadScene finishes on the
            // next frame.
            foreach (GameObject g in objects.Where(g => g.transform.parent == null).ToList()) Object.DestroyImmediate(g);
            pendingDestroys.Clear();
            coroutines.Clear();
            scenes[index]();
        }
    }
}
