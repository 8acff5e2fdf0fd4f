// Stand-in for the Unity engine: the scene, the frame loop, messages, coroutines and the engine's static
// services (time, input, screen, resources, preferences, levels, log, random numbers). Host is the
// stand-in's own: the calls that the program hosting the scripts makes, in place of the engine's player.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly Dictionary<string, GameObject> resources = new Dictionary<string, GameObject>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> _methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        private static HashSet<Tuple<CharacterController, BoxCollider>> _contacts = new HashSet<Tuple<CharacterController, BoxCollider>>();
        private static readonly HashSet<MonoBehaviour> _started = new HashSet<MonoBehaviour>();
        private static HashSet<KeyCode> _pressed = new HashSet<KeyCode>();
        private static double _now;
        private static int _frameCount;

        internal sealed class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public string name;
            public bool stopped;
            public int frame;
            public double time;
        }

        /// <summary>The objects in the scene, in the order they came in.</summary>
        public static IReadOnlyList<GameObject> Scene { get { return scene; } }

        /// <summary>Empties the scene and the engine's state, as a fresh start of the player.</summary>
        public static void Reset()
        {
            scene.Clear();
            pendingDestroy.Clear();
            routines.Clear();
            _started.Clear();
            resources.Clear();
            _contacts.Clear();
            _pressed.Clear();
            Input.down.Clear();
            PlayerPrefs.values.Clear();
            _now = 0;
            _frameCount = 0;
            Time.time = Time.deltaTime = 0;
            Application.loadedLevel = 0;
        }

        /// <summary>A new object outside the scene: a prefab or a part of one. With a path, Resources.Load finds it.</summary>
        public static GameObject Asset(string name, string resourcesPath = null)
        {
            var asset = new GameObject(name, false);
            if (resourcesPath != null)
                resources[resourcesPath] = asset;
            return asset;
        }

        /// <summary>The key reads as pressed down in the next frame.</summary>
        public static void PressKey(KeyCode key) { _pressed.Add(key); }

        /// <summary>Runs one frame: Start, triggers, FixedUpdate, Update, coroutines, OnGUI for Layout and Repaint, then the destroys due.</summary>
        public static void Frame(float deltaTime)
        {
            _frameCount++;
            _now += deltaTime;
            Time.time = (float)_now;
            Time.deltaTime = deltaTime;
            Input.down = _pressed;
            _pressed = new HashSet<KeyCode>();
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.enabled && _started.Add(b)))
                Send(behaviour, "Start");
            Triggers();
            // Called once per Frame, before Update. Unity calls FixedUpdate on its own fixed time
            // step, which can be zero or several times in a frame.
            SendAll("FixedUpdate");
            SendAll("Update");
            foreach (Routine routine in routines.ToList())
            {
                if (routine.owner.destroyed)
                    routine.stopped = true;
                else if (!routine.stopped && _frameCount >= routine.frame && _now >= routine.time - 1e-5)
                    Advance(routine);
            }
            routines.RemoveAll(r => r.stopped);
            foreach (EventType type in new[] { EventType.Layout, EventType.Repaint })
            {
                Event.current = new Event { type = type };
                SendAll("OnGUI");
            }
            foreach (GameObject gameObject in pendingDestroy.ToList())
                Remove(gameObject);
            pendingDestroy.Clear();
        }

        internal static void Print(string text)
        {
            Console.WriteLine(string.Format("{0,8:0.00}  {1}", Time.time, text));
        }

        private static List<MonoBehaviour> Behaviours()
        {
            return scene.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour behaviour in Behaviours().Where(b => b.enabled))
                Send(behaviour, message);
        }

        /// <summary>Calls the component's method of that name, public or private, if it has one.</summary>
        internal static void Send(Component target, string message, params object[] args)
        {
            var key = Tuple.Create(target.GetType(), message);
            MethodInfo method;
            if (!_methods.TryGetValue(key, out method))
                _methods[key] = method = key.Item1.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null)
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
        }

        /// <summary>OnTriggerEnter to an enabled trigger box's scripts when a character controller comes into it.</summary>
        private static void Triggers()
        {
            var inside = new HashSet<Tuple<CharacterController, BoxCollider>>();
            List<Component> components = scene.SelectMany(o => o.components).ToList();
            foreach (CharacterController mover in components.OfType<CharacterController>())
                foreach (BoxCollider box in components.OfType<BoxCollider>().Where(b => b.enabled && b.isTrigger))
                {
                    // Only the controller's position point is tested, and only the trigger
                    // object's scripts get OnTriggerEnter. Unity tests overlapping volumes and
                    // tells both objects.
                    if (!box.Holds(mover.transform.position))
                        continue;
                    var contact = Tuple.Create(mover, box);
                    inside.Add(contact);
                    if (!_contacts.Contains(contact))
                        foreach (MonoBehaviour behaviour in box.gameObject.components.OfType<MonoBehaviour>().ToList())
                            Send(behaviour, "OnTriggerEnter", mover);
                }
            _contacts = inside;
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator body, string name)
        {
            var routine = new Routine { owner = owner, body = body, name = name };
            routines.Add(routine);
            Advance(routine);
        }

        /// <summary>Runs the routine to its next yield: null waits a frame, WaitForSeconds its time.</summary>
        private static void Advance(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routine.stopped = true;
                return;
            }
            var wait = routine.body.Current as WaitForSeconds;
            routine.frame = _frameCount + 1;
            routine.time = _now + (wait == null ? 0 : wait.seconds);
        }

        /// <summary>A copy of the object with its children and components, in the scene, awakened once whole.</summary>
        internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var made = new List<GameObject>();
            GameObject copy = CopyTree(original, null, copies, made);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            foreach (KeyValuePair<object, object> pair in copies.Where(p => p.Key is Component && !(p.Key is Transform)))
                for (Type type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(pair.Key), inCopy;
                        // Copies every instance field, private ones included. Unity's Instantiate
                        // copies only serialized fields.
                        field.SetValue(pair.Value, value != null && copies.TryGetValue(value, out inCopy) ? inCopy : value);
                    }
            foreach (GameObject gameObject in made)
            {
                gameObject.inScene = true;
                scene.Add(gameObject);
            }
            foreach (Component component in made.SelectMany(o => o.components).ToList())
                Send(component, "Awake");
            return copy;
        }

        private static GameObject CopyTree(GameObject original, Transform parent, Dictionary<object, object> copies, List<GameObject> made)
        {
            var copy = new GameObject(original.name, false) { tag = original.tag };
            made.Add(copy);
            copies[original] = copy;
            copies[original.transform] = copy.transform;
            copy.transform.parent = parent;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
            {
                var componentCopy = (Component)Activator.CreateInstance(component.GetType(), true);
                copy.Attach(componentCopy);
                copies[component] = componentCopy;
            }
            foreach (Transform child in original.transform.children)
                CopyTree(child.gameObject, copy.transform, copies, made);
            return copy;
        }

        /// <summary>The object and its children leave the scene and compare equal to null from now on.</summary>
        private static void Remove(GameObject gameObject)
        {
            if (gameObject.destroyed)
                return;
            foreach (Transform child in gameObject.transform.children.ToList())
                Remove(child.gameObject);
            Transform parent = gameObject.transform.parent;
            if (!ReferenceEquals(parent, null))
                parent.children.Remove(gameObject.transform);
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components)
            {
                component.destroyed = true;
                _started.Remove(component as MonoBehaviour);
            }
            scene.Remove(gameObject);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
    }

    public static class Screen
    {
        public static bool showCursor { get; set; }
        public static bool lockCursor { get; set; }
        /// <summary>
        /// Fixed at 1280 by 720, unlike Unity, which reports the actual screen size.
        /// </summary>
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            GameObject asset;
            return Host.resources.TryGetValue(path, out asset) ? asset : null;
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        /// <summary>
        /// A missing key throws here, unlike Unity, which returns 0.
        /// </summary>
        public static float GetFloat(string key) { return values[key]; }
        public static void SetFloat(string key, float value) { values[key] = value; }
    }

    public static class Application
    {
        public static int loadedLevel { get; internal set; }

        /// <summary>No level but the game's scene is here: the load is shown and recorded.</summary>
        public static void LoadLevel(int index)
        {
            // The scene is kept as it is, whereas Unity's LoadLevel destroys the current scene's
            // objects.
            loadedLevel = index;
            Host.Print("load level " + index);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// A null message throws here, whereas Unity logs "Null".
        /// </summary>
        public static void Log(object message) { Host.Print(message.ToString()); }
        public static void LogError(object message) { Host.Print("error: " + message); }
    }

    public static class Random
    {
        private static int _seed;
        private static System.Random _generator = new System.Random();

        public static int seed
        {
            get { return _seed; }
            // Seeding gives System.Random's sequence, not the sequence of Unity's generator, so
            // the same seed yields other numbers than in Unity.
            set { _seed = value; _generator = new System.Random(value); }
        }

        /// <summary>From min to max, max excluded.</summary>
        public static int Range(int min, int max) { return max <= min ? min : _generator.Next(min, max); }

        /// <summary>From min to max, both included.</summary>
        public static float Range(float min, float max)
        {
            return min + (float)(_generator.Next() / (double)(int.MaxValue - 1)) * (max - min);
        }
    }
}
