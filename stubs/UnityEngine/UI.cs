// Stand-in for Unity's UI, events, analytics and scene manager (UnityEngine.UI Text, Image, Button,
// ScrollRect; UnityEngine.Events; UnityEngine.Analytics AnalyticsEvent, which logs each event;
// UnityEngine.SceneManagement, which runs the scene builders registered with EngineHost).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        internal List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            foreach (UnityAction listener in listeners.ToList())
                listener();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Button : Behaviour
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        internal override void OnCloned()
        {
            onClick = new ButtonClickedEvent();
        }
    }

    public class ScrollRect : Behaviour
    {
        public Vector2 velocity;
        public void StopMovement() { velocity = Vector2.zero; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class AnalyticsEvent
    {
        public static AnalyticsResult Custom(string customEventName, IDictionary<string, object> eventData = null)
        {
            string data = eventData == null ? "" : " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}";
            EngineHost.Log("analytics " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal string sceneName;
        public bool isLoaded { get { return EngineHost.loadedScenes.Contains(sceneName); } }
    }

    public static class SceneManager
    {
        /// <summary>
        /// The mode is ignored: every load adds the scene next to those already loaded, while
        /// Unity's Single mode first unloads the others.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineHost.LoadScene(sceneName); }
        /// <summary>
        /// The scene is torn down at once and nothing is returned, unlike Unity, which returns an
        /// AsyncOperation and unloads over later frames.
        /// </summary>
        public static void UnloadSceneAsync(string sceneName) { EngineHost.UnloadScene(sceneName); }
        public static Scene GetSceneByName(string name) { return new Scene { sceneName = name }; }
    }
}
