// Stand-in for the Unity engine, which is not served here: the frame loop, time, input, logging,
// scene bundles and scene loading, and the UI image. It draws nothing and plays no sound.
// Engine is the stand-in's own: the host runs each frame with Engine.Step().
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Holds the scene and runs the frames. Each frame is 0.02 s: Start on each script not yet
    /// started, FixedUpdate, a physics step, Update, then the destroys that are due. Scripts' methods
    /// are called by name, private ones too.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(GameObject gameObject, float due)> destroys = new List<(GameObject, float)>();
        static readonly List<(Collider2D, Collider2D)> contacts = new List<(Collider2D, Collider2D)>();

        public static void Step()
        {
            Time.time += Time.deltaTime;
            foreach (MonoBehaviour script in Live<MonoBehaviour>().Where(s => !s.started))
            {
                script.started = true;
                Call(script, "Start");
            }
            foreach (MonoBehaviour script in Live<MonoBehaviour>())
            {
                Call(script, "FixedUpdate");
            }
            foreach (Rigidbody2D body in Live<Rigidbody2D>())
            {
                body.Step(Time.fixedDeltaTime);
            }
            Triggers();
            foreach (MonoBehaviour script in Live<MonoBehaviour>())
            {
                Call(script, "Update");
            }
            foreach (var due in destroys.Where(d => d.due <= Time.time + 1e-4f).ToList())
            {
                destroys.Remove(due);
                Remove(due.gameObject, true);
            }
            Input.Clear();
        }

        /// <summary>
        /// Keeps an object and its children out of the scene, as a prefab, for Instantiate.
        /// </summary>
        public static GameObject Prefab(GameObject gameObject)
        {
            Remove(gameObject, false);
            return gameObject;
        }

        /// <summary>
        /// Sets a script's field by name, as the editor does with a serialized field.
        /// </summary>
        public static void SetField(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        }

        internal static void Add(GameObject gameObject)
        {
            gameObject.inScene = true;
            scene.Add(gameObject);
        }

        internal static void Remove(GameObject gameObject, bool destroy)
        {
            if (destroy && gameObject.transform.parent != null)
            {
                gameObject.transform.parent.children.Remove(gameObject.transform);
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                Remove(child.gameObject, destroy);
            }
            gameObject.destroyed |= destroy;
            gameObject.inScene = false;
            scene.Remove(gameObject);
        }

        /// <summary>
        /// Ends every object of the scene.
        /// </summary>
        internal static void Clear()
        {
            foreach (GameObject gameObject in scene.ToList())
            {
                Remove(gameObject, true);
            }
            destroys.Clear();
            contacts.Clear();
        }

        static bool IsLive(GameObject gameObject)
        {
            return gameObject.inScene && gameObject.activeInHierarchy;
        }

        internal static List<T> Live<T>() where T : Component
        {
            return scene.Where(IsLive).SelectMany(o => o.components.OfType<T>()).ToList();
        }

        static GameObject Root(Component component)
        {
            Transform t = component.transform;
            while (t.parent != null)
            {
                t = t.parent;
            }
            return t.gameObject;
        }

        /// <summary>
        /// Boxes of different object trees, at least one a trigger, get OnTriggerEnter2D when they
        /// begin to overlap, OnTriggerStay2D each step they do, and OnTriggerExit2D when they stop or
        /// one leaves the scene.
        /// </summary>
        static void Triggers()
        {
            List<BoxCollider2D> boxes = Live<BoxCollider2D>();
            List<(Collider2D, Collider2D)> ended = contacts.ToList();
            contacts.Clear();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if ((a.isTrigger || b.isTrigger) && Root(a) != Root(b) && a.Overlaps(b))
                    {
                        contacts.Add((a, b));
                        if (ended.Remove((a, b)) == false)
                        {
                            Send(a, b, "OnTriggerEnter2D");
                        }
                        Send(a, b, "OnTriggerStay2D");
                    }
                }
            }
            foreach ((Collider2D a, Collider2D b) in ended)
            {
                Send(a, b, "OnTriggerExit2D");
            }
        }

        static void Send(Collider2D a, Collider2D b, string message)
        {
            foreach (MonoBehaviour script in a.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Call(script, message, b);
            }
            foreach (MonoBehaviour script in b.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Call(script, message, a);
            }
        }

        static void Call(MonoBehaviour script, string message, params object[] args)
        {
            MethodInfo method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (method != null && script.started && IsLive(script.gameObject))
            {
                method.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : args, null);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime { get { return 0.02f; } }
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
    }

    public static class Random
    {
        // A fixed seed, so that a run can be repeated.
        static readonly System.Random random = new System.Random(1);

        public static float value { get { return (float)random.NextDouble(); } }

        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + value * (maxInclusive - minInclusive);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public enum KeyCode
    {
        I = 105
    }

    /// <summary>
    /// Answers what the host set for the coming frame; SetAxis and PressKey are the stand-in's own.
    /// </summary>
    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keysDown.Contains(key);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        public static void PressKey(KeyCode key)
        {
            keysDown.Add(key);
        }

        internal static void Clear()
        {
            axes.Clear();
            keysDown.Clear();
        }
    }

    /// <summary>
    /// The stand-in's own bundle form: a text file that lists the bundle's scene paths, one a line.
    /// </summary>
    public class AssetBundle : Object
    {
        string[] scenePaths;

        public static AssetBundle LoadFromFile(string path)
        {
            if (!File.Exists(path))
            {
                Debug.LogError("Unable to open archive file: " + path);
                return null;
            }
            return new AssetBundle { name = path, scenePaths = File.ReadAllLines(path).Where(l => l.Trim() != "").ToArray() };
        }

        public string[] GetAllScenePaths()
        {
            return scenePaths;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name;
        public string path;
    }

    /// <summary>
    /// LoadScene ends the current scene's objects, then tells sceneLoaded, whose handler (the host)
    /// builds the new scene's objects.
    /// </summary>
    public static class SceneManager
    {
        static Scene activeScene;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return activeScene;
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.Clear();
            activeScene = new Scene { name = Path.GetFileNameWithoutExtension(sceneName), path = sceneName };
            sceneLoaded?.Invoke(activeScene, mode);
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
        public bool enabled = true;
    }
}
