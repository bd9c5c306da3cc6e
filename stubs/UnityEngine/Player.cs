// A plain stand-in of the Unity engine's player loop, not the engine itself: scenes by name, frames
// of 1/60 s, circle colliders, and the mouse and keys that the start or a test hands in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        public static readonly List<GameObject> Objects = new List<GameObject>();
        public static bool HasQuit;
        internal static string active, pending;
        internal static HashSet<KeyCode> down = new HashSet<KeyCode>();
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
        static readonly Dictionary<string, Func<GameObject[]>> scenes = new Dictionary<string, Func<GameObject[]>>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static Dictionary<Collider2D, Vector3> last = new Dictionary<Collider2D, Vector3>();

        /// <summary>The scene's builder returns its objects, wired as in the editor.</summary>
        public static void Register(string scene, Func<GameObject[]> build) => scenes[scene] = build;

        /// <summary>Starts afresh: every object, the kept ones too, is destroyed before the scene is built.</summary>
        public static void Start(string scene)
        {
            foreach (var gameObject in Objects.ToArray()) Object.Destroy(gameObject);
            HasQuit = false;
            pressed.Clear();
            touching.Clear();
            Input.mousePosition = default;
            Load(scene);
        }

        /// <summary>The key goes down in the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);

        public static void Frames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++)
            {
                down = pressed;
                pressed = new HashSet<KeyCode>();
                Send("Start", false);
                Physics();
                Send("Update");
                Send("LateUpdate");
                if (pending != null) Load(pending);
            }
        }

        internal static void Awake(params GameObject[] built)
        {
            Objects.AddRange(built);
            foreach (var gameObject in built)
                foreach (var component in gameObject.components.ToArray())
                {
                    if (gameObject.destroyed) break;
                    if (component is MonoBehaviour) Call(component, "Awake");
                    else if (component is AudioSource source && source.playOnAwake) source.Play();
                }
        }

        static void Load(string scene)
        {
            pending = null;
            foreach (var gameObject in Objects.ToArray())
                if (!gameObject.kept) Object.Destroy(gameObject);
            active = scene;
            Awake(scenes[scene]());
        }

        static void Send(string message, bool started = true)
        {
            foreach (var gameObject in Objects.ToArray())
                foreach (var script in gameObject.components.OfType<MonoBehaviour>().ToArray())
                    if (gameObject.activeInHierarchy && script.started == started)
                    {
                        script.started = true;
                        Call(script, message);
                    }
        }

        static void Call(object target, string method, params object[] args) =>
            target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);

        static void Tell(Collider2D collider, string message, object arg)
        {
            foreach (var script in collider.gameObject.components.OfType<MonoBehaviour>().ToArray()) Call(script, message, arg);
        }

        /// <summary>
        /// When two active colliders begin to overlap, OnTriggerEnter2D goes to both objects if either
        /// is a trigger, else OnCollisionEnter2D with their velocities over the last frame. Nothing is pushed.
        /// </summary>
        static void Physics()
        {
            var colliders = Objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider2D>()).ToArray();
            var velocity = colliders.ToDictionary(c => c, c => (c.transform.position - last.GetValueOrDefault(c, c.transform.position)) * (1 / Time.deltaTime));
            var now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Vector3 gap = a.transform.position - b.transform.position;
                    gap.z = 0;
                    if (gap.magnitude >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    if (a.isTrigger || b.isTrigger)
                    {
                        Tell(a, "OnTriggerEnter2D", b);
                        Tell(b, "OnTriggerEnter2D", a);
                    }
                    else
                    {
                        var collision = new Collision2D { relativeVelocity = velocity[a] - velocity[b] };
                        Tell(a, "OnCollisionEnter2D", collision);
                        Tell(b, "OnCollisionEnter2D", collision);
                    }
                }
            touching = now;
            last = colliders.ToDictionary(c => c, c => c.transform.position);
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        /// <summary>Screen pixels, (0, 0) at the bottom left; set by the start and the tests.</summary>
        public static Vector3 mousePosition;
        public static bool GetKeyDown(KeyCode key) => Player.down.Contains(key);
    }

    public static class Time
    {
        public static float deltaTime => 1f / 60f;
    }

    public static class Application
    {
        public static void Quit() => Player.HasQuit = true;
    }
}
