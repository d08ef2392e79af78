// Stand-in for the Unity engine (UnityEngine), not the engine itself: objects, components, the messages
// Awake/Start/Update/OnDestroy, Invoke, Instantiate/Destroy, PlayerPrefs, Resources and the small value
// types, with only the members that the game's scripts and the example call. Nothing is drawn; the host
// program builds the scene, calls PlayerLoop.Wake once and PlayerLoop.Frame for every frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y); }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        /// <summary>
        /// Exact comparison in this stub; Unity's Vector3 == counts vectors as equal when they
        /// differ by less than a tiny tolerance.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z); }
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color red { get { return new Color(1f, 0f, 0f); } }
        public static Color yellow { get { return new Color(1f, 0.92f, 0.016f); } }
        public static Color black { get { return new Color(0f, 0f, 0f); } }
        public static Color white { get { return new Color(1f, 1f, 1f); } }
    }

    public struct Rect
    {
        public float width;
        public Rect(float width) { this.width = width; }
    }

    public static class Mathf
    {
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    }

    public enum KeyCode { Escape }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

    public enum SystemLanguage
    {
        ChineseSimplified, ChineseTraditional, Czech, Dutch, English, French, German, Hungarian, Indonesian,
        Italian, Japanese, Korean, Polish, Portuguese, Romanian, Russian, Spanish, Swedish, Thai, Turkish,
        Vietnamese, Unknown
    }

    public enum TextAnchor { LowerCenter }

    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime;
        public static float unscaledDeltaTime;
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>The game's store target by default; a host or test may set another.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static event Action quitting;

        /// <summary>The language of the process's UI culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                    return culture.Name == "zh-CN" || culture.Name == "zh-SG" || culture.Name.StartsWith("zh-Hans")
                        ? SystemLanguage.ChineseSimplified : SystemLanguage.ChineseTraditional;
                SystemLanguage language;
                string english = new CultureInfo(culture.TwoLetterISOLanguageName).EnglishName;
                return Enum.TryParse(english, out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            if (quitting != null)
                quitting();
        }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

        /// <summary>Host side: the key goes down at the next frame, for that frame only.</summary>
        public static void PressKey(KeyCode key) { pressed.Add(key); }

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        internal static void NextFrame()
        {
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
        }
    }

    /// <summary>Integer preferences, kept in a key=value file so that the next start reads them back.</summary>
    public static class PlayerPrefs
    {
        static string filePath = "playerprefs.txt";
        static Dictionary<string, int> values;

        /// <summary>Host side: where the preferences are kept; the file is read again from there.</summary>
        public static string FilePath
        {
            get { return filePath; }
            set { filePath = value; values = null; }
        }

        static Dictionary<string, int> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, int>();
                    if (File.Exists(filePath))
                        foreach (string line in File.ReadAllLines(filePath))
                        {
                            int eq = line.LastIndexOf('=');
                            if (eq > 0)
                                values[line.Substring(0, eq)] = int.Parse(line.Substring(eq + 1), CultureInfo.InvariantCulture);
                        }
                }
                return values;
            }
        }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }

        public static int GetInt(string key)
        {
            int value;
            return Values.TryGetValue(key, out value) ? value : 0;
        }

        public static void SetInt(string key, int value)
        {
            // Each SetInt rewrites the whole file at once; Unity keeps changes in memory until
            // PlayerPrefs.Save or a normal quit writes them.
            Values[key] = value;
            File.WriteAllLines(filePath, Values.Select(p => p.Key + "=" + p.Value.ToString(CultureInfo.InvariantCulture)));
        }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/PATH.txt (or .xml) beside the program; null when there is none.</summary>
        public static T Load<T>(string path) where T : Object
        {
            foreach (string extension in new[] { ".txt", ".xml" })
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + extension);
                if (File.Exists(file))
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } as T;
            }
            return null;
        }
    }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o) { return !IsNull(o); }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b); }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        /// <summary>
        /// Clones the whole tree of the original's object with its components, points references inside the
        /// tree at the clones, and wakes the clone.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.Clone(map);
            copy.name = source.name + "(Clone)";
            foreach (Component c in map.Values.OfType<Component>())
                foreach (FieldInfo field in AllFields(c.GetType()))
                {
                    object value = field.GetValue(c);
                    Object target;
                    if (value is Object && map.TryGetValue((Object)value, out target))
                        field.SetValue(c, target);
                    else if (value is Events.UnityEventBase) // listeners added at run time stay with the original
                        field.SetValue(c, Activator.CreateInstance(value.GetType()));
                }
            // Only the root gets the new position and the rotation is ignored; because positions
            // here are world positions, the clone's children keep the original's, unlike in Unity,
            // where they move with the root.
            copy.transform.position = position;
            PlayerLoop.Wake(copy);
            return (T)map[original];
        }

        static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (; type != typeof(Object); type = type.BaseType)
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return field;
        }

        /// <summary>
        /// Copies every field, private and unserialized ones too; Unity's Instantiate copies only
        /// serialized fields.
        /// </summary>
        internal Object CloneObject() { return (Object)MemberwiseClone(); }

        /// <summary>An object takes its children and components with it; OnDestroy runs on its behaviours.</summary>
        public static void Destroy(Object obj)
        {
            // Destruction happens at once in this stub; Unity destroys the object at the end of
            // the current frame.
            if (!obj)
                return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToList())
                    Destroy(child.gameObject);
                foreach (Component c in go.components.ToList())
                    Destroy(c);
                go.transform.SetParent(null);
                GameObject.all.Remove(go);
                go.destroyed = true;
                return;
            }
            Component component = (Component)obj;
            component.gameObject.components.Remove(component);
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour != null && behaviour.awoken)
                behaviour.Send("OnDestroy");
            component.destroyed = true;
        }

        /// <summary>The components of type T on active objects, in scene order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return base.GetHashCode(); }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name) : this(name, true) { }

        GameObject(string name, bool withTransform)
        {
            this.name = name;
            all.Add(this);
            if (withTransform)
            {
                // Every object gets a RectTransform here, so GetComponent<RectTransform>()
                // succeeds on any object; in Unity only UI objects have one.
                transform = new RectTransform { gameObject = this };
                components.Add(transform);
            }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // No OnEnable or OnDisable is sent here, unlike Unity; turning an object on only wakes
            // behaviours that have not had Awake.
            active = value;
            if (value)
                PlayerLoop.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            PlayerLoop.Wake(this);
            return c;
        }

        public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

        /// <summary>Its own components first, then its children's, depth first.</summary>
        public T GetComponentInChildren<T>()
        {
            // Inactive children are searched too in this stub; Unity's GetComponentInChildren()
            // without includeInactive skips inactive objects.
            T found = GetComponent<T>();
            foreach (Transform child in transform.children)
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        internal GameObject Clone(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false) { tag = tag, active = active };
            map[this] = copy;
            foreach (Component c in components)
            {
                Component cc = (Component)c.CloneObject();
                cc.gameObject = copy;
                MonoBehaviour behaviour = cc as MonoBehaviour;
                if (behaviour != null)
                    behaviour.awoken = behaviour.started = false;
                copy.components.Add(cc);
                map[c] = cc;
            }
            copy.transform = (Transform)map[transform];
            copy.transform.children = new List<Transform>();
            copy.transform.parentTransform = null;
            foreach (Transform child in transform.children)
                child.gameObject.Clone(map).transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    /// <summary>The position is the world position; a change of parent keeps it.</summary>
    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        internal Transform parentTransform;
        /// <summary>
        /// Moving a parent leaves its children where they are in this stub; in Unity the children
        /// move with it.
        /// </summary>
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public void SetParent(Transform newParent)
        {
            if (parentTransform != null)
                parentTransform.children.Remove(this);
            parentTransform = newParent;
            if (newParent != null)
                newParent.children.Add(this);
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        /// <summary>Calls the named method after that many seconds of scaled time.</summary>
        public void Invoke(string methodName, float time) { PlayerLoop.invokes.Add(new PlayerLoop.Invocation(this, methodName, time)); }

        internal void Send(string message)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    /// <summary>Host side: wakes the scene and runs its frames, as the engine's player loop does.</summary>
    public static class PlayerLoop
    {
        internal class Invocation
        {
            public MonoBehaviour target;
            public string method;
            public float time;
            public Invocation(MonoBehaviour target, string method, float time) { this.target = target; this.method = method; this.time = time; }
        }

        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static bool loading = true;

        /// <summary>The scene's objects that have no parent, in the order they were made.</summary>
        public static GameObject[] roots
        {
            get { return GameObject.all.Where(g => g.transform.parent == null).ToArray(); }
        }

        /// <summary>Ends the scene's loading: every behaviour on an active object gets Awake, in scene order.</summary>
        public static void Wake()
        {
            loading = false;
            foreach (GameObject go in roots)
                Wake(go);
        }

        internal static void Wake(GameObject go)
        {
            if (loading || !go.activeInHierarchy)
                return;
            foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToList())
                if (!behaviour.awoken && !behaviour.destroyed)
                {
                    behaviour.awoken = true;
                    behaviour.Send("Awake");
                }
            foreach (Transform child in go.transform.children.ToList())
                Wake(child.gameObject);
        }

        /// <summary>One frame: Start where it is due, then Update, then the Invoke calls that came due.</summary>
        public static void Frame(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Input.NextFrame();
            List<MonoBehaviour> behaviours = GameObject.all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.awoken && !behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
            foreach (MonoBehaviour behaviour in behaviours)
                if (behaviour.started && !behaviour.destroyed && behaviour.isActiveAndEnabled)
                    behaviour.Send("Update");
            foreach (Invocation invocation in invokes.ToList())
            {
                invocation.time -= Time.deltaTime;
                if (invocation.time > 0f)
                    continue;
                invokes.Remove(invocation);
                if (invocation.target)
                    invocation.target.Send(invocation.method);
            }
        }

        /// <summary>Destroys every object, so that a new scene can be built and woken.</summary>
        public static void Unload()
        {
            foreach (GameObject go in roots)
                Object.Destroy(go);
            invokes.Clear();
            loading = true;
            Time.timeScale = 1f;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }
        public TextAsset(string text) { this.text = text; }
    }

    public class Sprite : Object
    {
        public Rect rect { get; private set; }

        /// <summary>A blank square sprite of that many pixels.</summary>
        public Sprite(string name, float pixels)
        {
            this.name = name;
            rect = new Rect(pixels);
        }
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound " + clip.name); }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Material material;
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1f, 1f);
        public Vector2 offset;

        /// <summary>Whether the world point lies in the box: the object's position plus offset, size wide.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            Vector3 centre = transform.position + (Vector3)offset;
            // Rotation and scale are ignored in this stub; Unity's box turns and scales with the
            // transform.
            return Math.Abs(point.x - centre.x) <= size.x / 2 && Math.Abs(point.y - centre.y) <= size.y / 2;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Any camera on an active object, the first in scene order; Unity's Camera.main needs an
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main { get { return FindObjectsOfType<Camera>().FirstOrDefault(); } }
    }
}
