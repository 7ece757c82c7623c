// Stand-in for the Unity engine (UnityEngine): objects, components and the MonoBehaviour life cycle,
// with frames run by the host through Engine. No rendering; a Rigidbody2D only moves by its velocity.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// Destruction in this stub is immediate: components are removed and OnDestroy runs within
        /// the call. Unity instead delays destruction to the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // A destroyed object here still differs from null, unlike Unity, where == null is true
            // after destruction; only the destroyed flag tells the two apart.
            if (obj == null || obj.destroyed) return;
            obj.destroyed = true;
            obj.OnDestroyed();
        }

        public static T[] FindObjectsOfType<T>() => Engine.live.SelectMany(g => g.components).OfType<T>().ToArray();

        internal virtual void OnDestroyed() { }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.live.Add(this);
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Call("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal override void OnDestroyed()
        {
            foreach (Component component in components.ToList()) Destroy(component);
            Engine.live.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal virtual void Frame() { }

        internal override void OnDestroyed() => gameObject.components.Remove(this);
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Vector3 eulerAngles;

        /// <summary>
        /// Each angle is reduced with %, so a negative turn stays negative: −90 gives −90. Unity
        /// reports eulerAngles between 0 and 360, so it would give 270.
        /// </summary>
        public void Rotate(float x, float y, float z)
        {
            eulerAngles = new Vector3((eulerAngles.x + x) % 360f, (eulerAngles.y + y) % 360f, (eulerAngles.z + z) % 360f);
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        private bool started;
        private readonly List<IEnumerator> routines = new List<IEnumerator>();

        /// <summary>
        /// This stub ignores yielded values, so each yield waits exactly one frame. Unity honours
        /// yield instructions such as WaitForSeconds.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) routines.Add(routine);
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }

        internal override void Frame()
        {
            // A coroutine started in this frame goes on in the next one at the earliest
            List<IEnumerator> due = routines.ToList();
            if (!started)
            {
                started = true;
                Call("Start");
            }
            if (!destroyed) Call("Update");
            foreach (IEnumerator routine in due)
            {
                if (destroyed) continue;
                routines.Remove(routine);
                StartCoroutine(routine);
            }
        }

        internal override void OnDestroyed()
        {
            base.OnDestroyed();
            Call("OnDestroy");
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    /// <summary>
    /// Host side of the engine: runs frames, registers resources and holds keys, as the game's player would.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static void RunFrame(float seconds)
        {
            Time.deltaTime = seconds;
            foreach (Component component in Object.FindObjectsOfType<Component>())
            {
                if (!component.destroyed) component.Frame();
            }
        }

        public static void Register(string path, Object resource) => resources[path] = resource;

        public static void SetKey(KeyCode key, bool held)
        {
            if (held) keys.Add(key);
            else keys.Remove(key);
        }

        // A clean round: every object destroyed, no resources, no keys held
        public static void Clear()
        {
            foreach (GameObject gameObject in live.ToList()) Object.Destroy(gameObject);
            resources.Clear();
            keys.Clear();
        }
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            Object resource;
            return Engine.resources.TryGetValue(path, out resource) ? resource as T : null;
        }
    }

    public enum KeyCode
    {
        BackQuote
    }

    public static class Input
    {
        public static bool GetKey(KeyCode key) => Engine.keys.Contains(key);
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 up => new Vector2(0f, 1f);
        public static Vector2 zero => new Vector2(0f, 0f);
        public float magnitude => (float)System.Math.Sqrt(x * x + y * y);

        public static float Distance(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y).magnitude;
        public static Vector2 operator *(Vector2 v, float d) => new Vector2(v.x * d, v.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0f);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:F2}, {y:F2})";
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 v, float d) => new Vector3(v.x * d, v.y * d, v.z * d);
        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public static Color black => new Color { a = 1f };
    }

    public struct Rect
    {
        /// <summary>
        /// This stub drops the rectangle's values, unlike Unity's Rect, which keeps them. Likewise,
        /// Sprite.Create here ignores the rect and pivot.
        /// </summary>
        public Rect(float x, float y, float width, float height)
        {
        }
    }

    public class Texture2D : Object
    {
        private readonly Color[,] pixels;

        public Texture2D(int width, int height)
        {
            pixels = new Color[width, height];
        }

        public int width => pixels.GetLength(0);

        public void SetPixel(int x, int y, Color color) => pixels[x, y] = color;
        public Color GetPixel(int x, int y) => pixels[x, y];
        /// <summary>
        /// Apply does nothing in this stub; in Unity it uploads the set pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;

        internal override void Frame() => transform.position += velocity * Time.deltaTime;
    }
}
