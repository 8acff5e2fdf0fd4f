// Stand-in for the Unity engine: the built-in components (camera, sound, animation, text, light, physics)
// and the GUI. Nothing is rendered or heard: what a player would see or hear is written to the console,
// one line each.
using System;
using System.Collections.Generic;
using System.Linq;
using N = System.Numerics;

namespace UnityEngine
{
    public class SerializeField : Attribute { }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class AudioClip : Object { }

    public static class RenderSettings
    {
        public static Color ambientLight { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        public float fov = 60;

        /// <summary>The enabled camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera").Select(o => o.GetComponent<Camera>())
                    .FirstOrDefault(c => c != null && c.enabled);
            }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;

        public void Play() { Host.Print("sound: " + clip.name + (loop ? " (loop)" : "")); }
        public void PlayOneShot(AudioClip clip) { Host.Print("sound: " + clip.name); }
    }

    public sealed class AnimationState
    {
        public float length;
    }

    /// <summary>Clips by name; the one played last is the playing one.</summary>
    public sealed class Animation : Behaviour
    {
        private Dictionary<string, AnimationState> _clips = new Dictionary<string, AnimationState>();
        private string _playing;

        /// <summary>Host only: adds a clip of that length.</summary>
        public void AddClip(string name, float length) { _clips[name] = new AnimationState { length = length }; }

        public AnimationState this[string name] { get { return _clips[name]; } }
        public void Play(string name) { _playing = name; }
        public void CrossFade(string name, float fadeLength = 0.3f) { _playing = name; }
        public bool IsPlaying(string name) { return _playing == name; }
    }

    public sealed class GUIText : Behaviour
    {
        private string _text;

        public string text
        {
            get { return _text; }
            set { _text = value; Host.Print("text: " + value); }
        }
    }

    /// <summary>Draws nothing, but keeps the colour and depth that were set.</summary>
    public static class GUI
    {
        public static Color color = new Color(1, 1, 1, 1);
        public static int depth;

        public static void DrawTexture(Rect position, Texture image) { }
    }

    public enum EventType { Layout, Repaint }

    /// <summary>The GUI event that OnGUI is called for.</summary>
    public sealed class Event
    {
        public static Event current;
        public EventType type;
    }

    public sealed class Light : Behaviour { }

    public sealed class Rigidbody : Component
    {
        public bool isKinematic;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        /// <summary>How far along the ray it enters the collider; false when it misses or starts inside.</summary>
        internal abstract bool Hit(Vector3 origin, Vector3 direction, out float distance);

        /// <summary>The ray against a box of those half sizes around the origin of the ray's space.</summary>
        protected static bool HitBox(Vector3 origin, Vector3 direction, Vector3 halfSize, out float distance)
        {
            N.Vector3 a = (-halfSize.Numerics - origin.Numerics) / direction.Numerics;
            N.Vector3 b = (halfSize.Numerics - origin.Numerics) / direction.Numerics;
            N.Vector3 near = N.Vector3.Min(a, b), far = N.Vector3.Max(a, b);
            distance = Math.Max(near.X, Math.Max(near.Y, near.Z));
            return distance >= 0 && distance <= Math.Min(far.X, Math.Min(far.Y, far.Z));
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Holds(Vector3 point)
        {
            Vector3 local = transform.InverseTransformPoint(point) - center;
            return Math.Abs(local.x) <= size.x / 2 && Math.Abs(local.y) <= size.y / 2 && Math.Abs(local.z) <= size.z / 2;
        }

        internal override bool Hit(Vector3 origin, Vector3 direction, out float distance)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            return HitBox(transform.InverseTransformPoint(origin) - center, inverse * direction, size / 2, out distance);
        }
    }

    /// <summary>An upright body of that radius and height around its position. It moves only on the ground plane.</summary>
    public sealed class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2;

        public void SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
        }

        internal override bool Hit(Vector3 origin, Vector3 direction, out float distance)
        {
            return HitBox(origin - transform.position, direction, new Vector3(radius, height / 2, radius), out distance);
        }
    }

    public struct RaycastHit
    {
        public Transform transform;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled, solid collider along the ray; those that hold its origin are skipped.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = float.MaxValue, distance;
            foreach (Collider collider in Host.scene.SelectMany(o => o.components).OfType<Collider>().ToList())
                if (collider.enabled && !collider.isTrigger && collider.Hit(origin, direction.normalized, out distance) && distance < nearest)
                {
                    nearest = distance;
                    hitInfo.transform = collider.transform;
                }
            return hitInfo.transform != null;
        }
    }
}
