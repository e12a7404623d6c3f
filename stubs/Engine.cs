// Stand-in for the Unity engine: objects, components and frames. Engine is the host's side of it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine
{
    public static Dictionary<string, Action> scenes = new();
    public static string sceneName;
    internal static string nextScene;
    internal static List<GameObject> objects = new();
    internal static List<(MonoBehaviour owner, IEnumerator body)> routines = new();
    internal static Dictionary<object, float> waits = new();

    // A prefab stays out of the scene until Instantiate copies it in.
    public static GameObject MakePrefab(GameObject root)
    {
        objects.Remove(root);
        root.transform.children.ForEach(child => MakePrefab(child.gameObject));
        return root;
    }

    public static void Frame(float length)
    {
        if (nextScene != null)
        {
            objects.Where(o => o.transform.parent == null).ToList().ForEach(DestroyNow);
            routines.Clear();
            waits.Clear();
            Physics.touching.Clear();
            (sceneName, nextScene) = (nextScene, null);
            scenes[sceneName]();
        }
        Time.deltaTime = length * Time.timeScale;
        var due = routines.ToArray();
        // No Awake or OnEnable is ever sent in this stub, while Unity calls them when a component
        // is added to an active object, before Start.
        foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>().Where(s => s.enabled && !s.started))
        {
            script.started = true;
            Send(script, "Start");
        }
        Physics.Step();
        foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>().Where(s => s.enabled && s.started))
        {
            Send(script, "Update");
        }
        foreach (var routine in due)
        {
            if (routine.owner == null || Due(routine.body) && !Step(routine.body))
            {
                routines.Remove(routine);
                waits.Remove(routine.body);
            }
        }
        foreach (GameObject obj in waits.Keys.OfType<GameObject>().ToList().Where(Due))
        {
            DestroyNow(obj);
        }
        Input.mouseDown = Input.overUI = false;
        Input.keyDown = KeyCode.None;
    }

    static bool Due(object waiting)
    {
        waits[waiting] -= Time.deltaTime;
        return waits[waiting] <= 1e-4f && waits.Remove(waiting);
    }

    static void DestroyNow(GameObject obj)
    {
        if (!obj.destroyed)
        {
            obj.transform.children.ToList().ForEach(child => DestroyNow(child.gameObject));
            Send(obj, "OnDestroy");
            obj.destroyed = true;
            objects.Remove(obj);
        }
    }

    internal static void Send(GameObject obj, string message, params object[] args)
    {
        obj.components.OfType<MonoBehaviour>().ToList().ForEach(script => Send(script, message, args));
    }

    internal static void Send(MonoBehaviour script, string message, params object[] args)
    {
        Guard(() => script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(script, args));
    }

    internal static bool Step(IEnumerator body)
    {
        bool more = false;
        Guard(() => more = body.MoveNext());
        if (more)
        {
            waits[body] = body.Current is WaitForSeconds wait ? wait.seconds : 0;
        }
        return more;
    }

    static void Guard(Action action)
    {
        try
        {
            action();
        }
        catch (Exception e)
        {
            Console.Error.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
        }
    }
}

public class Object
{
    public string name;
    internal bool destroyed;

    // A destroyed object, or a component of one, equals null, as in Unity.
    static bool Gone(Object o) => o is null || (o is Component c ? c.gameObject : o).destroyed;

    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static void Destroy(GameObject obj, float t = 0) => Engine.waits[obj] = t;

    /// <summary>
    /// Only the object's own activeSelf is checked, unlike Unity, which also leaves out objects
    /// whose parents are inactive.
    /// </summary>
    public static T[] FindObjectsOfType<T>() where T : Component => Engine.objects.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();

    // A field that points into the original points into the copy.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var copies = new Dictionary<Object, Object>();
        GameObject copy = Copy(original, copies);
        foreach (var pair in copies)
        {
            foreach (FieldInfo field in pair.Key.GetType().GetFields())
            {
                object value = field.GetValue(pair.Key);
                if (value is Object obj && copies.ContainsKey(obj))
                {
                    value = copies[obj];
                }
                else if (value is IList && !field.FieldType.IsArray)
                {
                    value = Activator.CreateInstance(field.FieldType, value);
                }
                // The copy takes the original's name through this field copy unchanged, while
                // Unity appends (Clone) to it.
                field.SetValue(pair.Value, value);
            }
        }
        // The rotation argument is ignored here, unlike Unity, which applies it to the copy.
        copy.transform.position = position;
        return copy;
    }

    static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
    {
        var copy = new GameObject();
        copies[original] = copy;
        copies[original.transform] = copy.transform;
        foreach (Component component in original.components.Skip(1))
        {
            copies[component] = copy.AddComponent(component.GetType());
        }
        foreach (Transform child in original.transform.children)
        {
            Copy(child.gameObject, copies).transform.parent = copy.transform;
        }
        return copy;
    }
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf = true;
    public Transform transform;
    internal List<Component> components = new();

    public GameObject(string name = "GameObject")
    {
        this.name = name;
        transform = (Transform)AddComponent(typeof(Transform));
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
        var component = (Component)Activator.CreateInstance(type);
        component.gameObject = this;
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

    /// <summary>
    /// Only the flag changes, whereas Unity also sends OnEnable or OnDisable.
    /// </summary>
    public void SetActive(bool value) => activeSelf = value;

    public static GameObject FindWithTag(string tag) => Engine.objects.Find(o => o.tag == tag && o.activeSelf);
}

public class Component : Object
{
    public GameObject gameObject;

    public new string name => gameObject.name;
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Vector3 forward = Vector3.forward;
    internal List<Transform> children = new();
    Transform parentTransform;

    public Vector3 position
    {
        // Only the parent's position is added, while Unity also applies the parent's rotation and
        // scale.
        get => parentTransform == null ? localPosition : parentTransform.position + localPosition;
        set => localPosition = parentTransform == null ? value : value - parentTransform.position;
    }

    public Transform parent
    {
        get => parentTransform;
        set
        {
            Vector3 p = position;
            parentTransform?.children.Remove(this);
            (parentTransform = value)?.children.Add(this);
            position = p;
        }
    }

    public int childCount => children.Count;

    public void LookAt(Vector3 worldPosition)
    {
        Vector3 way = worldPosition - position;
        forward = way.magnitude > 0 ? way * (1 / way.magnitude) : forward;
    }

    // The scripts move only forward, along the way that the object faces.
    public void Translate(Vector3 translation) => position = position + forward * translation.z;
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool started;

    public void StartCoroutine(IEnumerator routine)
    {
        if (Engine.Step(routine))
        {
            Engine.routines.Add((this, routine));
        }
    }

    public void InvokeRepeating(string methodName, float time, float repeatRate) => StartCoroutine(Repeat(methodName, time, repeatRate));

    IEnumerator Repeat(string methodName, float time, float repeatRate)
    {
        yield return new WaitForSeconds(time);
        while (true)
        {
            Engine.Send(this, methodName);
            yield return new WaitForSeconds(repeatRate);
        }
    }

    public static void print(object message) => Console.WriteLine(message);
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Time
{
    public static float deltaTime, timeScale = 1;
}

public enum KeyCode
{
    None,
    Escape
}

// Set by the host for one frame.
public static class Input
{
    public static Vector3 mousePosition;
    public static bool mouseDown, overUI;
    public static KeyCode keyDown;

    public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
    public static bool GetKeyDown(KeyCode key) => key == keyDown;
}

public static class Application
{
    public static bool quitting;

    public static void Quit() => quitting = true;
}

public struct Quaternion
{
    public static Quaternion identity => new();
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => MathF.Sqrt(Dot(this, this));

    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
}
