// A plain stand-in for the Unity engine: only what the game's scripts in src/ and the example host call.
// The host drives it a frame at a time with Engine.Step; there is no renderer and no real physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;
public static class Engine
{
    public static readonly List<GameObject> objects = new();
    internal static readonly List<GameObject> doomed = new();
    internal static float time;
    static HashSet<(Collider, Collider)> overlaps = new();

    internal static IEnumerable<SphereCollider> Colliders() =>
        objects.Where(g => g.activeSelf).Select(g => g.GetComponent<SphereCollider>()).Where(c => c != null && c.enabled);

    static List<MonoBehaviour> Scripts(GameObject g) => g.components.OfType<MonoBehaviour>().ToList();
    static IEnumerable<MonoBehaviour> Scripts() => objects.ToList().Where(g => g.activeSelf).SelectMany(Scripts);

    // Start, Update and OnTriggerEnter are found by name, private or not.
    static void Call(MonoBehaviour s, string method, params object[] args) =>
        s.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(s, args);

    // One frame: Start, physics and triggers, Update, coroutines, then the destroyed objects leave.
    public static void Step(float seconds)
    {
        Time.deltaTime = seconds * Time.timeScale;
        time += Time.deltaTime;
        foreach (var s in Scripts().Where(s => !s.started).ToList())
        {
            s.started = true;
            Call(s, "Start");
        }
        if (Time.deltaTime > 0)
        {
            foreach (var b in objects.Select(g => g.GetComponent<Rigidbody>()).Where(b => b != null))
                b.transform.position += b.velocity * Time.deltaTime;
            var c = Colliders().ToList();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < c.Count; i++)
                for (int j = i + 1; j < c.Count; j++)
                    if ((c[i].transform.position - c[j].transform.position).magnitude < c[i].radius + c[j].radius)
                        now.Add((c[i], c[j]));
            // Any new overlap of two enabled spheres calls OnTriggerEnter on the scripts of both
            // objects. There is no check for a trigger flag or a Rigidbody, unlike Unity, which
            // needs a trigger collider and a Rigidbody on one of the pair.
            foreach (var (a, b) in now.Except(overlaps).ToList())
                foreach (var (self, other) in new[] { (a, b), (b, a) })
                    foreach (var s in Scripts(self.gameObject))
                        Call(s, "OnTriggerEnter", other);
            overlaps = now;
        }
        foreach (var s in Scripts()) Call(s, "Update");
        foreach (var s in Scripts()) s.Tick();
        objects.RemoveAll(doomed.Contains);
        doomed.Clear();
        Input.touches = new Touch[0];
    }
}

public class Object
{
    /// <summary>
    /// Takes only a GameObject and no delay, unlike Unity's Destroy, which also takes components
    /// and assets and an optional delay. Removal at the end of the frame matches Unity's deferred
    /// destroy.
    /// </summary>
    public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

    // Copies the object, its tag, its layer and each component into the scene.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copy = (GameObject)original.MemberwiseClone();
        copy.components = original.components.Select(c => (Component)c.MemberwiseClone()).ToList();
        copy.components.ForEach(c => c.gameObject = copy);
        copy.transform.position = position;
        copy.transform.rotation = rotation;
        Engine.objects.Add(copy);
        return copy;
    }
}

public class GameObject : Object
{
    public string name, tag = "Untagged";
    public int layer;
    public bool activeSelf = true;
    internal List<Component> components = new();

    // A prefab stays out of the scene.
    public GameObject(string name, bool prefab = false)
    {
        this.name = name;
        AddComponent<Transform>();
        if (!prefab) Engine.objects.Add(this);
    }

    public Transform transform => GetComponent<Transform>();
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public void SetActive(bool value) => activeSelf = value;
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.activeSelf && g.name == name);
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag { get => gameObject.tag; set => gameObject.tag = value; }
    public bool CompareTag(string tag) => gameObject.tag == tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class MonoBehaviour : Component
{
    internal bool started;
    class Routine { public IEnumerator it; public float until; }
    List<Routine> list;
    List<Routine> routines => list ??= new(); // a copy of a prefab gets its own

    // Runs the routine at once to its first yield.
    public void StartCoroutine(IEnumerator routine)
    {
        routines.Add(new Routine { it = routine });
        Resume(routines[^1]);
    }
    public void StopAllCoroutines() => routines.Clear();

    void Resume(Routine r)
    {
        if (r.it.MoveNext() && routines.Contains(r))
            r.until = Engine.time + ((r.it.Current as WaitForSeconds)?.seconds ?? 0);
        else
            routines.Remove(r);
    }

    internal void Tick()
    {
        foreach (var r in routines.ToList())
            if (routines.Contains(r) && r.until <= Engine.time + 1e-4f) Resume(r);
    }
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public void Translate(Vector3 translation) => position += translation;
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude == 0 ? new Vector3() : this * (1 / magnitude);
}

// Keeps only the direction it looks along.
public struct Quaternion
{
    public Vector3 forward;
    public static Quaternion identity => new() { forward = new Vector3(0, 0, 1) };
    public static Quaternion LookRotation(Vector3 forward) => new() { forward = forward };
}

public struct Color
{
    public float r, g, b;
    public static Color blue => new() { b = 1 };
    public static Color green => new() { g = 1 };
    public static Color yellow => new() { r = 1, g = 1 };
}

public class Material { public Color color; }
public class Renderer : Component { public bool enabled = true; public Material material = new(); }
public class MeshRenderer : Renderer { }
public class Collider : Component { public bool enabled = true; }
public class SphereCollider : Collider { public float radius = 0.5f; }
/// <summary>
/// Velocity alone moves the body and there is no gravity, unlike Unity, whose Rigidbody falls under
/// gravity by default.
/// </summary>
public class Rigidbody : Component { public Vector3 velocity; }
public class Canvas : Component { }

// An orthographic camera looking along +z at a 1000 by 1000 pixel screen, 100 pixels to a unit.
public class Camera : Component
{
    public static Camera main => Engine.objects.FirstOrDefault(g => g.tag == "MainCamera")?.GetComponent<Camera>();
    public Ray ScreenPointToRay(Vector3 pos) =>
        new(transform.position + new Vector3((pos.x - 500) / 100, (pos.y - 500) / 100, 0), new Vector3(0, 0, 1));
    public Vector3 WorldToScreenPoint(Vector3 p) =>
        new(500 + (p.x - transform.position.x) * 100, 500 + (p.y - transform.position.y) * 100, p.z - transform.position.z);
}

public struct Ray(Vector3 origin, Vector3 direction)
{
    public Vector3 origin = origin, direction = direction.normalized;
}

public struct RaycastHit { public Vector3 point; }

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new() { value = value };
}

public static class Physics
{
    // The nearest enabled sphere on a layer of the mask, and the point where the ray enters it.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        float best = maxDistance;
        foreach (var c in Engine.Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
        {
            var o = ray.origin - c.transform.position;
            float b = o.x * ray.direction.x + o.y * ray.direction.y + o.z * ray.direction.z;
            float disc = b * b - (o.magnitude * o.magnitude - c.radius * c.radius);
            float t = -b - MathF.Sqrt(disc);
            if (disc < 0 || t < 0 || t > best) continue;
            best = t;
            hitInfo.point = ray.origin + ray.direction * t;
        }
        return best < maxDistance;
    }
}

public enum TouchPhase { Began, Moved }
public struct Touch { public Vector3 position; public TouchPhase phase; }

// The host sets the touches for the next frame.
public static class Input
{
    public static Touch[] touches = new Touch[0];
    public static int touchCount => touches.Length;
    public static Touch GetTouch(int index) => touches[index];
}

public static class Time
{
    public static float deltaTime, timeScale = 1;
}

public static class Mathf
{
    public const float Infinity = float.PositiveInfinity, Deg2Rad = MathF.PI / 180;
    public static float Cos(float f) => MathF.Cos(f);
    public static float Sin(float f) => MathF.Sin(f);
}

public static class Random
{
    static readonly System.Random random = new();
    /// <summary>
    /// Never returns max, unlike Unity's float Random.Range, which includes both ends.
    /// </summary>
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

// The player's log goes to standard error.
public static class Debug
{
    public static void Log(object message) => Console.Error.WriteLine(message);
    /// <summary>
    /// Draws nothing, unlike Unity, which shows the line in the Scene view for the given duration.
    /// </summary>
    public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
}

public class WaitForSeconds(float seconds)
{
    public readonly float seconds = seconds;
}

public static class Application
{
    public static event Action quitting;
    /// <summary>
    /// Only raises quitting and returns, unlike Unity's Application.Quit, which shuts the player
    /// down and is ignored in the Editor.
    /// </summary>
    public static void Quit() => quitting?.Invoke();
}

public class ScriptableObject : Object { }
public class Texture2D : Object { }
