// Stand-in for the Unity engine's physics, camera, sound and lines. Colliders are spheres; the camera
// looks straight down: screen point (x, y) is above world point (x, 0, y).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    public float radius = 0.5f;
    public bool isTrigger;
}

public class Rigidbody : Component
{
}

public class Collision
{
    public GameObject gameObject;
}

public struct Ray
{
    public Vector3 origin, direction;
}

public struct RaycastHit
{
    public Collider collider;
}

public class Camera : Behaviour
{
    public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

    public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = new Vector3(p.x, transform.position.y, p.y), direction = new Vector3(0, -1, 0) };
}

public static class LayerMask
{
    // Layers are named as they are first asked for.
    static Dictionary<string, int> layers = new() { ["Default"] = 0 };

    public static int NameToLayer(string layerName)
    {
        // Unity returns -1 for a layer name not set up in the project instead of adding a new
        // layer.
        layers.TryAdd(layerName, layers.Count);
        return layers[layerName];
    }

    public static int GetMask(params string[] layerNames) => layerNames.Sum(layerName => 1 << NameToLayer(layerName));
}

public static class Physics
{
    internal static HashSet<(Collider, Collider)> touching = new();

    public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, ~0);

    // The nearest collider that the ray meets from outside; a miss makes the distance NaN.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = new RaycastHit();
        foreach (Collider collider in Object.FindObjectsOfType<Collider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
        {
            Vector3 toCenter = collider.transform.position - ray.origin;
            float along = Vector3.Dot(toCenter, ray.direction);
            float distance = along - MathF.Sqrt(collider.radius * collider.radius + along * along - Vector3.Dot(toCenter, toCenter));
            if (distance >= 0 && distance <= maxDistance)
            {
                maxDistance = distance;
                hitInfo.collider = collider;
            }
        }
        return hitInfo.collider != null;
    }

    // Overlaps that begin or end, where either side has a Rigidbody.
    internal static void Step()
    {
        Collider[] all = Object.FindObjectsOfType<Collider>();
        var now = all.SelectMany((a, i) => all.Skip(i + 1).Select(b => (a, b))).Where(pair =>
            Vector3.Distance(pair.a.transform.position, pair.b.transform.position) < pair.a.radius + pair.b.radius
            && (pair.a.GetComponent<Rigidbody>() ?? pair.b.GetComponent<Rigidbody>()) != null).ToHashSet();
        // Only Enter and Exit are sent, unlike Unity, which also sends OnTriggerStay and
        // OnCollisionStay on each physics step while an overlap lasts.
        foreach ((Collider a, Collider b) in now.Except(touching))
        {
            Touch(a, b, "Enter");
        }
        // A destroyed collider equals null: it gets no exit.
        foreach ((Collider a, Collider b) in touching.Except(now).Where(pair => pair.Item1 != null && pair.Item2 != null))
        {
            Touch(a, b, "Exit");
        }
        touching = now;
    }

    static void Touch(Collider a, Collider b, string phase)
    {
        bool trigger = a.isTrigger || b.isTrigger;
        foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
        {
            // The Collision passed here carries only gameObject, with no contacts or relative
            // velocity as Unity's has.
            Engine.Send(self.gameObject, (trigger ? "OnTrigger" : "OnCollision") + phase, trigger ? other : new Collision { gameObject = other.gameObject });
        }
    }
}

public class AudioClip : Object
{
    public float length;
}

public class AudioSource : MonoBehaviour
{
    float playing;

    public bool isPlaying => playing > 0;

    public void PlayOneShot(AudioClip clip) => playing = MathF.Max(playing, clip.length);
    public void Stop() => playing = 0;

    void Update() => playing -= Time.deltaTime;
}

public class Animation : Behaviour
{
    public bool isPlaying;

    public bool Play() => isPlaying = true;
}

public class LineRenderer : Behaviour
{
    public Vector3[] positions;

    public void SetPositions(Vector3[] positions) => this.positions = positions;
}
