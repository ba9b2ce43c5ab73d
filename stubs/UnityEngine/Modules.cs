// Stand-in for the Unity engine's modules that the scripts call: PlayerPrefs (kept in a file in
// persistentDataPath), Application, Resources, JsonUtility, Camera, sprites, 2D colliders, particles,
// the animator and audio. Nothing is rendered, simulated or heard: they keep their state, and audio logs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, int> Values()
        {
            if (values == null)
                values = File.Exists(FilePath)
                    ? File.ReadAllLines(FilePath).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
                    : new Dictionary<string, int>();
            return values;
        }

        static void Save()
        {
            File.WriteAllLines(FilePath, Values().Select(p => p.Key + "=" + p.Value));
        }

        internal static void Reload() { values = null; }

        public static int GetInt(string key, int defaultValue = 0) { return Values().TryGetValue(key, out int v) ? v : defaultValue; }
        /// <summary>
        /// Each SetInt rewrites the whole file at once, whereas Unity writes PlayerPrefs to disk
        /// only on quit or when PlayerPrefs.Save is called.
        /// </summary>
        public static void SetInt(string key, int value) { Values()[key] = value; Save(); }
        public static bool HasKey(string key) { return Values().ContainsKey(key); }
        public static void DeleteAll() { Values().Clear(); Save(); }
    }

    public static class Application
    {
        public static int targetFrameRate;
        public static string persistentDataPath { get; internal set; }

        /// <summary>
        /// No browser opens: the stub only logs the address, unlike Unity, which hands it to the
        /// system to open.
        /// </summary>
        public static void OpenURL(string url) { EngineHost.Log("open url " + url); }
    }

    public static class Resources
    {
        internal static Dictionary<string, Object> registered = new Dictionary<string, Object>();

        public static Object Load(string path) { return registered.TryGetValue(path, out Object found) ? found : null; }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json with IncludeFields also writes and reads public properties, which
        /// Unity's JsonUtility ignores; Unity's version works on serializable fields only.
        /// </summary>
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public Color backgroundColor;

        /// <summary>
        /// Any Camera found is returned, while Unity's Camera.main gives the first enabled camera
        /// tagged MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public GameObject gameObject;
        public Collision2D(GameObject other) { gameObject = other; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying;
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        public string currentState;
        public void Play(string stateName) { currentState = stateName; }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// No sound comes out: each change of state is logged with the clip's name. A clip that does not
    /// loop is over as soon as it is played.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        public float pitch = 1f;
        public bool isPlaying;
        bool isPaused;

        void Log(string verb) { EngineHost.Log("audio " + verb + " " + clip.name); }

        public void Play() { isPlaying = loop; isPaused = false; Log("play"); }

        public void Stop()
        {
            if (isPlaying || isPaused)
                Log("stop");
            isPlaying = isPaused = false;
        }

        public void Pause()
        {
            if (!isPlaying)
                return;
            isPlaying = false;
            isPaused = true;
            Log("pause");
        }

        public void UnPause()
        {
            if (!isPaused)
                return;
            isPaused = false;
            isPlaying = true;
            Log("resume");
        }
    }
}
