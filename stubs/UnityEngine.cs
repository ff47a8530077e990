// Stand-in for the Unity engine, which is not rebuilt: only the UnityEngine members the scripts call,
// plus Engine, a plain frame loop that example/ and the tests drive. No rendering, gravity or collisions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Imitates the Unity types the scripts use, with every scene object listed in Engine's statics, so
/// object lookups, destruction and scene changes all go through Engine and take effect in
/// Engine.Step.
/// </summary>
public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 up => new Vector3(0, 1, 0);
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion
{
    public static Quaternion identity => new Quaternion();
}

public class Object
{
    public string name { get; set; }

    // A copy with the original's tag and public fields, its scripts started at the frame's end.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        GameObject clone = new GameObject(original.name + "(Clone)");
        clone.tag = original.tag;
        clone.transform.position = position;
        foreach (Component component in original.components.Where(c => !(c is Transform)))
        {
            Component copy = clone.AddComponent(component.GetType());
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                field.SetValue(copy, field.GetValue(component));
            }
        }
        return clone;
    }

    public static void Destroy(Object obj) => Engine.destroyed.Add(obj);
    /// <summary>
    /// Inactive objects are found here too, unlike Unity's FindObjectsOfType, which skips them by
    /// default.
    /// </summary>
    public static T[] FindObjectsOfType<T>() => Engine.objects.SelectMany(o => o.components.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new List<Component>();

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;
    /// <summary>
    /// This only sets the flag. Engine still updates the object's scripts, whereas Unity stops them
    /// on an inactive object.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    internal Component AddComponent(Type type)
    {
        Component component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
    public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
    internal readonly List<Transform> children = new List<Transform>();
    public void Translate(Vector3 translation) => position += translation;
    /// <summary>
    /// This neither removes the transform from a previous parent's children nor makes its position
    /// relative to the parent, as Unity does.
    /// </summary>
    public void SetParent(Transform parent) => parent.children.Add(this);
}

public class MonoBehaviour : Component
{
    internal bool started;
    readonly Dictionary<IEnumerator, double> coroutines = new Dictionary<IEnumerator, double>();

    // Runs to the first yield now; after WaitForSeconds(s), resumes once s seconds of game time pass.
    public void StartCoroutine(IEnumerator routine) => Resume(routine);

    internal void RunCoroutines()
    {
        // The margin absorbs the rounding of summed frame steps.
        foreach (IEnumerator routine in coroutines.Where(c => c.Value <= Engine.time + 1e-4).Select(c => c.Key).ToArray())
        {
            Resume(routine);
        }
    }

    void Resume(IEnumerator routine)
    {
        if (routine.MoveNext())
        {
            coroutines[routine] = Engine.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
        }
        else
        {
            coroutines.Remove(routine);
        }
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public enum ForceMode { Force, VelocityChange }

// A body of mass 1 that Engine moves by its velocity. A kinematic one is still and takes no force.
public class Rigidbody : Component
{
    bool kinematic;
    public Vector3 velocity { get; set; }
    public Vector3 angularVelocity { get; set; }

    public bool isKinematic
    {
        get { return kinematic; }
        set
        {
            kinematic = value;
            if (value)
            {
                velocity = angularVelocity = new Vector3();
            }
        }
    }

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) => velocity += Change(force, mode);
    public void AddTorque(Vector3 torque, ForceMode mode) => angularVelocity += Change(torque, mode);
    Vector3 Change(Vector3 v, ForceMode mode) => kinematic ? new Vector3() : mode == ForceMode.Force ? v * Time.deltaTime : v;
}

public class Sprite : Object
{
    public Sprite(string name) => this.name = name;
}

public class SpriteRenderer : Component
{
    public Sprite sprite;
}

public enum DeviceType { Handheld, Desktop }

public static class SystemInfo
{
    public static DeviceType deviceType = DeviceType.Desktop;
}

// Set by the host.
public static class Input
{
    public static int touchCount;
    public static bool anyKeyDown;
    public static Vector3 acceleration;
    public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

    /// <summary>
    /// An unknown axis gives 0 here, unlike Unity, which throws for an axis that is not set up.
    /// </summary>
    public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;
}

// An in-memory store for the run.
public static class PlayerPrefs
{
    static readonly Dictionary<string, object> values = new Dictionary<string, object>();
    public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object value) && value is int stored ? stored : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0) => values.TryGetValue(key, out object value) && value is float stored ? stored : defaultValue;
    public static void SetInt(string key, int value) => values[key] = value;
    public static void SetFloat(string key, float value) => values[key] = value;
    public static bool HasKey(string key) => values.ContainsKey(key);
    public static void DeleteAll() => values.Clear();
}

public static class Time
{
    public static float deltaTime { get; internal set; }
}

public static class Random
{
    static readonly System.Random random = new System.Random();
    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
}

public static class AudioListener
{
    public static bool pause;
}

public static class Screen
{
    public static int sleepTimeout;
}

public static class SleepTimeout
{
    public const int NeverSleep = -1;
}

public static class Application
{
    public static int loadedLevel { get; internal set; }
    public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
}

// The stand-in's own part: the scene's objects, a builder for each scene index, and the frame loop.
public static class Engine
{
    public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<Object> destroyed = new List<Object>();
    internal static int? sceneToLoad;
    internal static double time;

    // Takes an object out of the scene, as a prefab asset for Instantiate.
    public static GameObject Prefab(GameObject asset)
    {
        objects.Remove(asset);
        return asset;
    }

    // One frame. New scripts get Start at its end, after a requested scene replaces the current one.
    public static void Step(float deltaTime)
    {
        Time.deltaTime = deltaTime;
        time += deltaTime;
        MonoBehaviour[] scripts = Object.FindObjectsOfType<MonoBehaviour>();
        // FixedUpdate runs once per frame with that frame's delta, unlike Unity, which runs it on
        // its own fixed timestep.
        Call(scripts, "FixedUpdate");
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => !b.isKinematic))
        {
            body.transform.Translate(body.velocity * deltaTime);
        }
        Call(scripts, "Update");
        foreach (MonoBehaviour script in scripts)
        {
            script.RunCoroutines();
        }
        objects.RemoveAll(destroyed.Contains);
        destroyed.Clear();
        if (sceneToLoad != null)
        {
            objects.Clear();
            Application.loadedLevel = sceneToLoad.Value;
            sceneToLoad = null;
            Scenes[Application.loadedLevel]();
        }
        MonoBehaviour[] unstarted = Object.FindObjectsOfType<MonoBehaviour>().Where(s => !s.started).ToArray();
        foreach (MonoBehaviour script in unstarted)
        {
            script.started = true;
        }
        Call(unstarted, "Start");
    }

    static void Call(MonoBehaviour[] scripts, string method)
    {
        foreach (MonoBehaviour script in scripts)
        {
            script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, null);
        }
    }
}
