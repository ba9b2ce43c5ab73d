// Host-only side of the engine stand-in, for the example and the tests and nothing else: it runs the
// player loop (a frame is 1/30 s of game time times timeScale), presses keys and taps for the next frame,
// registers scene builders and resources, sets persistentDataPath, keeps the stand-ins' log and resets all.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 30f;

        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static HashSet<string> loadedScenes = new HashSet<string>();
        internal static string buildingScene;
        internal static int frame;
        static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        static List<string> log = new List<string>();

        public static IEnumerable<GameObject> Objects { get { return objects.ToList(); } }

        public static void Reset(string dataPath)
        {
            objects.Clear();
            destroyQueue.Clear();
            loadedScenes.Clear();
            sceneBuilders.Clear();
            Resources.registered.Clear();
            log.Clear();
            frame = 0;
            Time.time = 0f;
            Time.timeScale = 1f;
            // Each reset seeds the random generator with 0, so every run draws the same numbers,
            // whereas Unity's Random starts from a different seed on each launch.
            Random.generator = new System.Random(0);
            Application.persistentDataPath = dataPath;
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(string sceneName, Action builder) { sceneBuilders[sceneName] = builder; }

        /// <summary>The object stays out of the world: only its copies are.</summary>
        public static void RegisterResource(string path, GameObject resource)
        {
            objects.Remove(resource);
            Resources.registered[path] = resource;
        }

        internal static void LoadScene(string sceneName)
        {
            buildingScene = sceneName;
            try
            {
                sceneBuilders[sceneName]();
            }
            finally
            {
                buildingScene = null;
            }
            loadedScenes.Add(sceneName);
        }

        internal static void UnloadScene(string sceneName)
        {
            foreach (GameObject gameObject in objects.Where(o => o.scene == sceneName && o.transform.parent == null).ToList())
                gameObject.DestroyNow();
            loadedScenes.Remove(sceneName);
        }

        public static void Log(string line) { log.Add(line); }

        public static List<string> TakeLog()
        {
            List<string> taken = log.ToList();
            log.Clear();
            return taken;
        }

        public static void PressKey(KeyCode key) { Input.keysDown.Add(key); }
        public static void Tap() { Input.mouseDown = true; }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count; i++)
                RunFrame();
        }

        static List<MonoBehaviour> Behaviours(bool liveOnly)
        {
            return objects.ToList().Where(o => !liveOnly || o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static void StartPending()
        {
            foreach (MonoBehaviour behaviour in Behaviours(true).Where(b => !b.awoken))
                if (behaviour.gameObject.activeInHierarchy && !behaviour.awoken)
                    behaviour.Wake();
            foreach (MonoBehaviour behaviour in Behaviours(true).Where(b => b.enabled && b.awoken && !b.started))
            {
                if (!behaviour.gameObject.activeInHierarchy || !behaviour.enabled)
                    continue;
                behaviour.started = true;
                behaviour.Call("Start");
            }
        }

        static void RunFrame()
        {
            frame++;
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;

            StartPending();
            foreach (MonoBehaviour behaviour in Behaviours(true).Where(b => b.started))
                if (behaviour.gameObject.activeInHierarchy && behaviour.enabled)
                    behaviour.Call("Update");
            foreach (MonoBehaviour behaviour in Behaviours(false))
                if (!behaviour.gameObject.destroyed)
                    behaviour.RunInvokes();
            foreach (MonoBehaviour behaviour in Behaviours(true))
                if (behaviour.gameObject.activeInHierarchy)
                    behaviour.RunCoroutines();
            // What became active during the frame starts before the next frame, and before any touch.
            StartPending();

            Input.keysDown.Clear();
            Input.mouseDown = false;
            foreach (Object obj in destroyQueue.ToList())
            {
                if (obj is GameObject gameObject)
                    gameObject.DestroyNow();
                else if (obj is Component component)
                    component.gameObject.components.Remove(component);
            }
            destroyQueue.Clear();
        }
    }
}
