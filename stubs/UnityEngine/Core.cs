// A plain stand-in of the Unity engine, not the engine itself: the objects, components and math that
// the scripts in src/ call, and nothing more.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in the engine.
        public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || (a is null ? b.destroyed : b is null && a.destroyed);
        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>
        /// Unlike Unity, this stub ignores the rotation, does not clone child objects, and runs
        /// Awake scripts through Player.Awake even when the copy is inactive.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.SetActive(original.activeSelf);
            copy.transform.position = position;
            foreach (var component in original.components.Where(c => c is not Transform))
                copy.components.Add(component.CopyTo(copy));
            Player.Awake(copy);
            return copy;
        }

        /// <summary>
        /// Unity delays destruction until after the current frame's update loop; this stub removes
        /// the object from the scene and marks it destroyed at once.
        /// </summary>
        public static void Destroy(GameObject gameObject)
        {
            Player.Objects.Remove(gameObject);
            gameObject.destroyed = true;
            foreach (var component in gameObject.components) component.destroyed = true;
        }

        public static void DontDestroyOnLoad(GameObject gameObject) => gameObject.kept = true;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name) => Player.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component CopyTo(GameObject gameObject)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = gameObject;
            return copy;
        }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Transform parent;
        public Vector3 localPosition;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + localPosition;
            // Only the parent's position is used; unlike Unity, a parent's rotation and scale do
            // not affect a child's world position.
            set => localPosition = parent == null ? value : value - parent.position;
        }

        public void Translate(Vector3 translation) => position += translation;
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

        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 left => new Vector3(-1, 0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public static class Mathf
    {
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0f, 1f);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
    }

    /// <summary>
    /// Orthographic, size 5, on a 1920x1080 screen: one world unit is 108 pixels and the screen's
    /// middle is the camera's position.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main => Player.Objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
            .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 at = transform.position;
            return new Vector3(at.x + (point.x - 960) / 108, at.y + (point.y - 540) / 108, at.z + point.z);
        }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) => this.name = name;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool playOnAwake;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        // The speaker's stand-in.
        public void PlayOneShot(AudioClip clip) => Console.WriteLine("♪ " + clip.name);
    }

    public class Sprite : Object
    {
        public readonly int width, height;

        public Sprite(string name, int width, int height)
        {
            this.name = name;
            this.width = width;
            this.height = height;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    /// <summary>A circle of the given radius around the object's position.</summary>
    public class Collider2D : Behaviour
    {
        public float radius = 0.5f;
        public bool isTrigger;
    }

    public class Collision2D
    {
        public Vector3 relativeVelocity;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Sprite sprite;
        public int width = 100, height = 100;

        public void SetNativeSize()
        {
            width = sprite.width;
            height = sprite.height;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static void LoadScene(string name) => Player.pending = name;
        public static Scene GetActiveScene() => new Scene { name = Player.active };
    }
}
