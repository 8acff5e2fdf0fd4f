// Stand-in for the Unity engine: objects, game objects, components, behaviours and transforms.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Models a scene of game objects, each owning a Transform and a list of components, with Host
    /// keeping the scene, the pending destroys and the running routines.
    /// </summary>
    public class Object
    {
        public string name;
        /// <summary>Set when the object has left the scene for good.</summary>
        internal bool destroyed;

        /// <summary>As in Unity, a destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aliveA = !ReferenceEquals(a, null) && !a.destroyed, aliveB = !ReferenceEquals(b, null) && !b.destroyed;
            return aliveA || aliveB ? ReferenceEquals(a, b) : true;
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equals is bare reference equality, so a destroyed object's Equals(null) is false in this
        /// stub, unlike Unity, where Equals uses the same check as ==.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied: a component throws InvalidCastException in this
            // stub, unlike Unity, which clones its object and returns the copied component.
            GameObject gameObject = (GameObject)original;
            return Host.Copy(gameObject, gameObject.transform.position, gameObject.transform.rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Host.Copy((GameObject)original, position, rotation);
        }

        /// <summary>The object and its children leave the scene at the end of the frame.</summary>
        public static void Destroy(Object obj) { Host.pendingDestroy.Add((GameObject)obj); }
        /// <summary>
        /// Destroy casts to GameObject too, so destroying a component throws in this stub, while
        /// Unity removes just that component.
        /// </summary>
        public static void DestroyObject(Object obj) { Destroy(obj); }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();
        /// <summary>False for an asset (a prefab or a Resources object) and before a copy is complete.</summary>
        internal bool inScene;

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            this.inScene = inScene;
            if (inScene)
                Host.scene.Add(this);
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component
        {
            T component = Activator.CreateInstance<T>();
            Attach(component);
            if (inScene)
                Host.Send(component, "Awake");
            return component;
        }

        public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }

        /// <summary>
        /// An undefined tag gives an empty array here, and null from FindGameObjectWithTag, unlike
        /// Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Host.scene.Where(o => o.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public AudioSource audio { get { return GetComponent<AudioSource>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>A script. The host sends it messages by name: Awake, Start, FixedUpdate, Update, OnGUI, OnTriggerEnter.</summary>
    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield.</summary>
        public void StartCoroutine(IEnumerator routine) { Host.StartRoutine(this, routine, null); }

        /// <summary>Runs the method of that name as a routine, which StopCoroutine(name) can stop.</summary>
        public void StartCoroutine(string methodName)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Host.StartRoutine(this, (IEnumerator)method.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Host.Routine routine in Host.routines.Where(r => r.owner == this && r.name == methodName))
                routine.stopped = true;
        }
    }

    /// <summary>Position and rotation, local to the parent. Scale is kept but not applied.</summary>
    public sealed class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition; }
            set { localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 forward { get { return rotation * Vector3.forward; } }

        /// <summary>Setting the parent keeps the world position and rotation.</summary>
        public Transform parent
        {
            get { return _parent; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                if (_parent != null)
                    _parent.children.Remove(this);
                _parent = value;
                if (value != null)
                    value.children.Add(this);
                position = p;
                rotation = r;
            }
        }

        public Transform FindChild(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }

        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

        public Vector3 InverseTransformPoint(Vector3 point) { return Quaternion.Inverse(rotation) * (point - position); }

        public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }
    }
}
