// Stand-in for the Unity engine's agents, mixer, event system, scenes and UI.
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    // Walks straight to its destination: there is no navmesh.
    public class NavMeshAgent : MonoBehaviour
    {
        public float speed = 3.5f;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            // Always true here, and the agent moves at full speed at once; Unity's agent can
            // return false, and it accelerates, turns and brakes along a navmesh path.
            return true;
        }

        void Update()
        {
            Vector3 way = (destination ?? transform.position) - transform.position;
            float step = MathF.Min(speed * Time.deltaTime, way.magnitude);
            transform.position = step > 0 ? transform.position + way * (step / way.magnitude) : transform.position;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        Dictionary<string, float> values = new();

        public bool SetFloat(string name, float value)
        {
            values[name] = value;
            return true;
        }

        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current = new();

        public bool IsPointerOverGameObject() => Input.overUI;
    }
}

namespace UnityEngine.SceneManagement
{
    // The host registers the scenes; one loads at the next frame.
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            if (Engine.scenes.ContainsKey(sceneName))
            {
                Engine.nextScene = sceneName;
            }
            else
            {
                Console.Error.WriteLine("Scene '" + sceneName + "' is not in the build");
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Image : Component
    {
        public float fillAmount = 1;
    }
}
