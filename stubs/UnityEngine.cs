// Stand-in for the Unity engine, not Unity: the members that the game's scripts call, run on a plain
// frame loop, and the host surface (Engine) that the start example and the tests drive it with.
// In place of a renderer and speakers it writes a line each time something a player sees or hears changes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static string next_scene;
        static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static bool making;

        // A scene: a method that makes its objects and sets their fields, as Unity reads them from a scene file.
        public static void Register(string scene, Action make)
        {
            scenes[scene] = make;
        }

        // Starts the app afresh on that scene: every object and the scripts' statics are gone, as in a new run.
        public static void Start(string scene)
        {
            foreach (Component c in objects.SelectMany(o => o.components))
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                    f.SetValue(null, null);
            objects.Clear();
            next_scene = null;
            Make(scene);
        }

        static void Make(string scene)
        {
            Show("scene " + scene);
            int first = objects.Count;
            making = true;
            scenes[scene]();
            making = false;
            foreach (GameObject o in objects.GetRange(first, objects.Count - first))
                Wake(o);
        }

        internal static void Wake(GameObject o)
        {
            if (o.active)
                foreach (MonoBehaviour m in o.components.OfType<MonoBehaviour>())
                    m.Call("Awake");
        }

        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0; n--)
                Frame();
        }

        static void Frame()
        {
            List<MonoBehaviour> live = objects.Where(o => o.active).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
            var routines = live.SelectMany(m => m.routines.Select(r => (m, r))).ToList();

            foreach (MonoBehaviour m in live.Where(m => !m.started))
            {
                m.started = true;
                m.Call("Start");
            }
            foreach (MonoBehaviour m in live.Where(m => m.gameObject.activeInHierarchy))
                m.Call("Update");
            foreach (var (m, r) in routines)
                if (m.routines.Contains(r) && m.gameObject.activeInHierarchy && !r.routine.MoveNext())
                    m.routines.Remove(r);

            if (next_scene != null)
            {
                string scene = next_scene;
                next_scene = null;
                objects.RemoveAll(o => !o.kept);
                Make(scene);
            }
        }

        // The physics: other touches the object of that script.
        public static void Touch(MonoBehaviour script, Collider2D other)
        {
            script.Call("OnTriggerEnter2D", other);
        }

        internal static void Show(string line)
        {
            if (!making)
                Console.WriteLine(line);
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Position and rotation are ignored here, while Unity places the copy there.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name);
            copy.tag = original.tag;
            copy.active = original.active;
            foreach (Component c in original.components)
            {
                Component made = (Component)c.MemberwiseClone();
                made.gameObject = copy;
                if (made is MonoBehaviour m)
                {
                    m.routines = new List<(IEnumerator routine, string method)>();
                    m.started = false;
                }
                copy.components.Add(made);
            }
            Engine.Show("made " + copy.name);
            Engine.Wake(copy);
            return copy;
        }

        /// <summary>
        /// Removes the object at once, while Unity destroys it at the end of the current frame.
        /// </summary>
        public static void Destroy(GameObject obj)
        {
            if (Engine.objects.Remove(obj))
                Engine.Show("destroyed " + obj.name);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool kept;
        /// <summary>
        /// Any tag can be set or searched for here, while Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        public bool activeInHierarchy { get { return active && Engine.objects.Contains(this); } }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// Activating an object never calls Awake here, while Unity calls it on an inactive
        /// object's first activation. Coroutines are paused here, while Unity stops them when the
        /// object is deactivated.
        /// </summary>
        public void SetActive(bool value)
        {
            if (active != value)
                Engine.Show((value ? "shown " : "hidden ") + name);
            active = value;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.Where(o => o.active && o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        // Each running routine, with the method's name when it was started by name.
        internal List<(IEnumerator routine, string method)> routines = new List<(IEnumerator routine, string method)>();
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Begin(routine, null);
        }

        // The form by a method's name, which StopCoroutine(name) can stop.
        public void StartCoroutine(string method)
        {
            Begin((IEnumerator)Call(method), method);
        }

        // Runs to the first yield now, then a step a frame.
        void Begin(IEnumerator routine, string method)
        {
            if (routine.MoveNext())
                routines.Add((routine, method));
        }

        public void StopCoroutine(string method)
        {
            routines.RemoveAll(r => r.method == method);
        }

        // Unity calls the scripts' lifecycle methods by name, private as they are.
        internal object Call(string method, params object[] args)
        {
            return GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, args);
        }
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
    }

    public struct Quaternion
    {
        public static Quaternion identity { get { return new Quaternion(); } }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed here, so each frame is 0.02 s of game time, while Unity gives the length of the
        /// last frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
    }

    public static class Random
    {
        static System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return random.Next(min, max);
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Prints nothing while a scene is being made, unlike Unity's, which always logs.
        /// </summary>
        public static void Log(object message)
        {
            Engine.Show("log " + message);
        }
    }

    // Kept in a plain text file in the current folder, a "key=value" line each.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Every get reads this file and every set rewrites it at once, while Unity keeps prefs in
        /// memory and writes them on quit or Save.
        /// </summary>
        const string file = "PlayerPrefs.txt";

        static Dictionary<string, int> Read()
        {
            return File.Exists(file) ? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(kv => kv[0], kv => int.Parse(kv[1])) : new Dictionary<string, int>();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Read().TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Dictionary<string, int> prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(file, prefs.Select(p => p.Key + "=" + p.Value));
        }
    }

    public enum RuntimePlatform { OSXPlayer, IPhonePlayer, LinuxPlayer }

    public static class Application
    {
        /// <summary>
        /// Gives LinuxPlayer on every system but macOS, Windows included, and never IPhonePlayer.
        /// </summary>
        public static RuntimePlatform platform { get { return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer; } }

        public static void OpenURL(string url)
        {
            Engine.Show("open " + url);
        }
    }

    public class AudioClip : Object { }

    public class Sprite : Object { }

    public class Collider2D : Component { }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class ParticleSystem : Component
    {
        /// <summary>
        /// Emits nothing here.
        /// </summary>
        public void Emit(int count) { }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>
        /// Stays true from Play until Stop here, while Unity's turns false by itself when the clip
        /// ends.
        /// </summary>
        public bool isPlaying;

        public void Play()
        {
            isPlaying = true;
            Engine.Show("music " + clip.name);
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void PlayOneShot(AudioClip one_shot)
        {
            Engine.Show("sound " + one_shot.name);
        }
    }

    // Stand-in for the sign-in and leaderboard service: it keeps each board's best score here.
    public static class Social
    {
        static Dictionary<string, long> boards = new Dictionary<string, long>();

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!boards.TryGetValue(board, out long best) || score > best)
                boards[board] = score;
            callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            foreach (KeyValuePair<string, long> board in boards)
                Engine.Show("leaderboard " + board.Key + ": " + board.Value);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Takes effect at the end of the frame.
        public static void LoadScene(string sceneName)
        {
            Engine.next_scene = sceneName;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        string value;

        public string text
        {
            get { return value; }
            set
            {
                if (this.value != value)
                    Engine.Show(gameObject.name + ": " + value);
                this.value = value;
            }
        }
    }

    public class Button : Component
    {
        bool enabled = true;

        public bool interactable
        {
            get { return enabled; }
            set
            {
                if (enabled != value)
                    Engine.Show((value ? "enabled " : "disabled ") + gameObject.name);
                enabled = value;
            }
        }
    }
}
