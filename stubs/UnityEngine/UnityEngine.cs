// Stands in for the Unity engine: only the members that the puzzle's scripts and its example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class SerializeField : Attribute
    {
    }

    public class Tooltip : Attribute
    {
        public Tooltip(string tooltip) { }
    }

    public class ExecuteAlways : Attribute
    {
    }

    public static class Engine
    {
        public static Action<string> buildScene;
        public static bool quitAsked;
        internal static List<GameObject> objects = new();
        internal static List<Coroutine> coroutines = new();
        static float time;
        const BindingFlags member = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        internal static IEnumerable<T> Live<T>() => objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<T>();

        public static void SetField(object target, string field, object value) => target.GetType().GetField(field, member).SetValue(target, value);

        public static void Click(Vector3 point) => (Input.mousePosition, Input.mouseDown) = (point, true);

        public static void Press(KeyCode key) => Input.keys.Add(key);

        public static void Frame()
        {
            var live = Live<MonoBehaviour>().Where(b => Application.isPlaying || b.GetType().IsDefined(typeof(ExecuteAlways))).ToList();
            foreach (var b in live.Where(b => !b.awoken))
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            foreach (var b in live.Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in live)
            {
                Call(b, "Update");
            }
            foreach (var c in coroutines.Where(c => time >= c.wake).ToList())
            {
                Step(c);
            }
            Input.mouseDown = false;
            Input.keys.Clear();
            time += Time.deltaTime;
        }

        static void Call(MonoBehaviour b, string method) => b.GetType().GetMethod(method, member)?.Invoke(b, null);

        internal static void Step(Coroutine c)
        {
            if (!c.routine.MoveNext())
            {
                coroutines.Remove(c);
                return;
            }
            c.wake = time + (c.routine.Current is WaitForSeconds wait ? wait.seconds : Time.deltaTime);
        }
    }

    public class GameObject
    {
        public string name;
        public Transform transform;
        internal List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool activeSelf { get; private set; } = true;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// This only flags the object itself. Children such as the end panel's text stay live here,
        /// unlike Unity, where deactivating a parent also deactivates its children.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;
    }

    public class Component
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInParent<T>() => GetComponent<T>() is T found ? found : transform.parent == null ? default : transform.parent.GetComponentInParent<T>();

        public static T FindObjectOfType<T>() => Engine.Live<T>().FirstOrDefault();
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Transform parent;

        public string name { get => gameObject.name; set => gameObject.name = value; }
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { routine = routine };
            Engine.coroutines.Add(c);
            Engine.Step(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine) => Engine.coroutines.Remove(routine);
    }

    public class Coroutine
    {
        internal IEnumerator routine;
        internal float wake;
    }

    public class WaitForEndOfFrame
    {
    }

    public class WaitForSeconds(float seconds)
    {
        internal float seconds = seconds;
    }

    public record struct Vector2(float x, float y)
    {
        public static float Distance(Vector2 a, Vector2 b) => MathF.Sqrt((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y));

        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);

        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    }

    public record struct Vector3(float x, float y, float z)
    {
        /// <summary>
        /// This does not clamp t, unlike Unity's Vector3.Lerp, which clamps t to 0..1.
        /// </summary>
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color white => new(1, 1, 1, 1);
        public static Color green => new(0, 1, 0, 1);
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class BoxCollider2D : Component
    {
        public Vector2 size;
    }

    public record struct Ray(Vector3 origin, Vector3 direction);

    public class Camera : Component
    {
        public static Camera main => FindObjectOfType<Camera>();

        /// <summary>
        /// The screen point is used directly as world x and y, unlike Unity, which projects pixel
        /// coordinates through the camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 point) => new(new(point.x, point.y, transform.position.z), new(0, 0, 1));
    }

    public record struct RaycastHit2D(Transform transform)
    {
        public static implicit operator bool(RaycastHit2D hit) => hit.transform != null;
    }

    public static class Physics2D
    {
        /// <summary>
        /// The direction is ignored here, and only a collider containing the origin is hit, unlike
        /// Unity, which also finds colliders further along the ray.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (var box in Engine.Live<BoxCollider2D>())
            {
                Vector2 at = box.transform.position;
                if (Math.Abs(origin.x - at.x) <= box.size.x / 2 && Math.Abs(origin.y - at.y) <= box.size.y / 2)
                {
                    return new(box.transform);
                }
            }
            return default;
        }
    }

    public enum KeyCode { Escape, R, LeftShift }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool mouseDown;
        internal static HashSet<KeyCode> keys = new();

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
    }

    public static class Application
    {
        public static bool isPlaying;

        public static void Quit() => Engine.quitAsked = true;
    }

    public static class Random
    {
        public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    public static class Time
    {
        /// <summary>
        /// The step is fixed at 0.02 s, unlike Unity, where deltaTime varies from frame to frame.
        /// </summary>
        public static float deltaTime => 0.02f;
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Component
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public record struct Scene(string name);

    public static class SceneManager
    {
        static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// The old objects are dropped and the new scene is built at once, unlike Unity, which
        /// completes a LoadScene in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.objects.Clear();
            Engine.coroutines.Clear();
            active = new Scene(sceneName);
            Engine.buildScene(sceneName);
        }
    }
}
