// Stand-in for the Unity engine (UnityEngine, 5.x API): not the engine, only the members that the
// game's scripts call, with a plain frame loop (Engine), object hierarchy, coroutines and sphere
// triggers, so that the scripts run on .NET. Nothing is drawn, played or simulated beyond that.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }

        public static Object Instantiate(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            // Unlike Unity, which copies the object with its components and children, the clone
            // here is an empty GameObject named with "(Clone)".
            return new GameObject(original.name + "(Clone)");
        }

        /// <summary>Removes a GameObject with its children at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            // Only GameObjects can be destroyed here: a component gives an InvalidCastException,
            // where Unity removes that component.
            Engine.doomed.Add((GameObject)obj);
        }

        public static Object FindObjectOfType(Type type)
        {
            return Engine.Active().SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            if (inScene) Engine.scene.Add(this);
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            activeSelf = value;
            // Only Awake is run on activation; unlike Unity, no OnEnable or OnDisable is sent, and
            // switching off runs nothing.
            if (activeInHierarchy) Awaken();
        }

        void Awaken()
        {
            foreach (Component component in components.ToArray()) component.Awaken();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Awaken();
        }

        public bool CompareTag(string value) => tag == value;

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (activeInHierarchy) component.Awaken();
            return component;
        }

        /// <summary>
        /// Matches the plain name only; Unity also accepts a slash-separated path.
        /// </summary>
        public static GameObject Find(string name) => Engine.Active().FirstOrDefault(o => o.name == name);

        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

        /// <summary>
        /// An undefined tag gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(o => o.tag == tag).ToArray();
    }

    public class Component : Object
    {
        internal bool awoken;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Awaken()
        {
            if (awoken) return;
            awoken = true;
            Engine.Send(this, "Awake");
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, as Unity's property does.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the named IEnumerator method at once up to its first yield.</summary>
        public void StartCoroutine(string methodName)
        {
            Engine.Resume(this, (IEnumerator)Engine.Send(this, methodName));
        }

        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            Engine.Resume(this, Repeat(methodName, time, repeatRate));
        }

        IEnumerator Repeat(string methodName, float time, float repeatRate)
        {
            yield return new WaitForSeconds(time);
            while (true)
            {
                Engine.Send(this, methodName);
                yield return new WaitForSeconds(repeatRate);
            }
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;

        /// <summary>Keeps the world position and rotation, as Unity does.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 InverseTransformPoint(Vector3 point) => InverseTransformDirection(point - position);

        public Vector3 InverseTransformDirection(Vector3 direction) => Quaternion.Inverse(rotation) * direction;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion turn = Quaternion.AngleAxis(angle, axis);
            position = point + turn * (position - point);
            rotation = turn * rotation;
        }

        /// <summary>A direct child by name, active or not.</summary>
        public Transform FindChild(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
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

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        /// <summary>
        /// Gives zero only at exactly zero length; Unity already gives zero for very small vectors.
        /// </summary>
        public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : zero;

        internal N.Vector3 numerics => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";
    }

    public struct Quaternion
    {
        N.Quaternion value;

        public static Quaternion identity => new Quaternion { value = N.Quaternion.Identity };

        public static Quaternion AngleAxis(float angle, Vector3 axis) =>
            new Quaternion { value = N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.numerics), angle * MathF.PI / 180) };

        public static Quaternion Inverse(Quaternion rotation) => new Quaternion { value = N.Quaternion.Inverse(rotation.value) };
        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { value = a.value * b.value };
        public static Vector3 operator *(Quaternion rotation, Vector3 point) => Vector3.From(N.Vector3.Transform(point.numerics, rotation.value));
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    }

    public static class Time
    {
        internal static double now;
        public static float time => (float)now;
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    /// <summary>Keeps its values in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) => values.TryGetValue(key, out object v) && v is int i ? i : 0;
        public static string GetString(string key) => values.TryGetValue(key, out object v) && v is string s ? s : "";
        public static void SetInt(string key, int value) => values[key] = value;
        public static void SetString(string key, string value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }

    public static class Resources
    {
        /// <summary>A blank placeholder for Resources/path.prefab shipped beside the game, else null.</summary>
        public static Object Load(string path) =>
            File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab")) ? new GameObject(path, false) : null;
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static float ambientIntensity = 1;
    }

    public class Texture : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public void SetTexture(string propertyName, Texture texture) => textures[propertyName] = texture;
        public Texture GetTexture(string propertyName) => textures.GetValueOrDefault(propertyName);
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class MeshRenderer : Component
    {
        public Material material;
    }

    /// <summary>A sphere of this radius about its object when it is a trigger.</summary>
    public class Collider : Component
    {
        public bool isTrigger;
        public float radius;
    }

    public class WheelCollider : Collider { }
    public class Rigidbody : Component { }

    /// <summary>No navigation mesh: the desired velocity points straight at the destination.</summary>
    public class NavMeshAgent : Behaviour
    {
        Vector3 destination;
        public float radius, speed, height;
        public int avoidancePriority;
        public Vector3 desiredVelocity => (destination - transform.position).normalized * speed;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// Play only sets the flag; nothing plays, and isPlaying never turns false again as it does
        /// in Unity when a clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.GetValueOrDefault(name);
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);
    }

    /// <summary>Records the scene asked for and the call to Quit; no scene is loaded.</summary>
    public static class Application
    {
        public static string loadedLevelName { get; private set; }
        public static bool quitCalled { get; private set; }
        public static void LoadLevel(string name) => loadedLevelName = name;
        public static void Quit() => quitCalled = true;
        internal static void Reset() => (loadedLevelName, quitCalled) = (null, false);
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>
    /// The host's part, in place of Unity's player loop: one Frame runs Start, Update, the
    /// coroutines, then FixedUpdate and the triggers while time runs, then the destroys.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator body, double resumeAt)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static IEnumerable<GameObject> Active() => scene.Where(o => o.activeInHierarchy);

        internal static object Send(Component target, string methodName, params object[] args)
        {
            Type type = target.GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
                methods[(type, methodName)] = method = type.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                return method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                // As in Unity, a script's exception is logged and the frame goes on.
                Debug.LogError($"{e.GetType().Name}: {e.Message} in {type.Name}.{methodName}");
                return null;
            }
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator body)
        {
            if (body.MoveNext())
                routines.Add((owner, body, Time.now + ((body.Current as WaitForSeconds)?.seconds ?? 0)));
        }

        /// <summary>Runs one frame of the given length in seconds, scaled by Time.timeScale.</summary>
        public static void Frame(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            Time.now += Time.deltaTime;
            Broadcast("Update");
            foreach (var routine in routines.ToArray())
            {
                if (Time.now < routine.resumeAt - 1e-4 || !routines.Remove(routine)) continue;
                Resume(routine.owner, routine.body);
            }
            if (Time.timeScale > 0)
            {
                // FixedUpdate runs exactly once per frame, after Update and the coroutines, with
                // Time.deltaTime the frame's length; Unity runs it before Update, zero or more
                // times a frame, on a fixed step.
                Broadcast("FixedUpdate");
                Triggers();
            }
            foreach (GameObject gameObject in doomed) Remove(gameObject);
            doomed.Clear();
            Input.released.Clear();
        }

        /// <summary>Runs frames of step seconds for the given time.</summary>
        public static void Run(float seconds, float step = 0.02f)
        {
            for (int n = (int)Math.Round(seconds / step); n > 0; n--) Frame(step);
        }

        /// <summary>Releases a key, so that Input.GetKeyUp answers true in the next frame.</summary>
        public static void ReleaseKey(KeyCode key) => Input.released.Add(key);

        /// <summary>Clears the scene, time, PlayerPrefs and settings for a fresh run.</summary>
        public static void Reset()
        {
            scene.Clear();
            doomed.Clear();
            routines.Clear();
            inside.Clear();
            Input.released.Clear();
            Time.now = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
            RenderSettings.skybox = null;
            RenderSettings.ambientIntensity = 1;
            Application.Reset();
        }

        static void Broadcast(string methodName)
        {
            foreach (MonoBehaviour behaviour in Active().SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray())
            {
                if (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy) continue;
                if (!behaviour.started)
                {
                    behaviour.started = true;
                    Send(behaviour, "Start");
                }
                Send(behaviour, methodName);
            }
        }

        static void Triggers()
        {
            Collider[] colliders = Active().SelectMany(o => o.components).OfType<Collider>().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider other in colliders.Where(c => !c.isTrigger && c.gameObject != trigger.gameObject))
                {
                    if ((other.transform.position - trigger.transform.position).magnitude > trigger.radius) continue;
                    now.Add((trigger, other));
                    if (inside.Contains((trigger, other))) continue;
                    // Only the trigger's own scripts get OnTriggerEnter, with no Rigidbody needed;
                    // Unity also tells the other collider's object, and no OnTriggerStay or
                    // OnTriggerExit is sent here.
                    foreach (MonoBehaviour behaviour in trigger.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        Send(behaviour, "OnTriggerEnter", other);
                }
            }
            inside = now;
        }

        static void Remove(GameObject gameObject)
        {
            scene.Remove(gameObject);
            foreach (Component component in gameObject.components.Where(c => c.awoken)) Send(component, "OnDestroy");
            routines.RemoveAll(r => r.owner.gameObject == gameObject);
            foreach (Transform child in gameObject.transform.children) Remove(child.gameObject);
        }
    }
}
