// The host's part: starts the engine stand-in with the main scene, the "Game" scene and the
// "Prefabs/Coin" resource, runs the frames and turns a player's typed commands into taps, keys,
// clicks and touches; after each it tells what a player would see and what the stand-ins logged.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
    public static void Start(string dataPath)
    {
        // Reset and Clear come before any registration, so the scenes and resource below go into
        // the fresh state.
        EngineHost.Reset(dataPath);
        LeaderboardServer.Clear();
        EngineHost.RegisterScene("Main", Scenes.BuildMain);
        EngineHost.RegisterScene("Game", Scenes.BuildGame);
        // BuildCoin runs now, during Start, while the two scene builders are passed as delegates
        // and run only when their scene loads.
        EngineHost.RegisterResource("Prefabs/Coin", Scenes.BuildCoin());
        SceneManager.LoadScene("Main", LoadSceneMode.Single);
        EngineHost.RunFrames(2);
    }

    public static GameObject Find(string name)
    {
        // Inactive objects are skipped, so when several objects share a name the first active one
        // in Objects order is returned, or null if there is none.
        return EngineHost.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public static string Execute(string line)
    {
        // A split count of 2 keeps spaces inside the argument, so "hit Enemy by Coin" yields the
        // command hit and the whole rest as its argument.
        string[] words = line.Trim().Split(' ', 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        string answer = Run(words[0], argument);
        return (answer == null ? "" : answer + "\n") + View();
    }

    static string Run(string command, string argument)
    {
        switch (command)
        {
            case "wait":
                // Invariant culture makes "0.5" parse the same whatever the machine's locale.
                if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    return "no number of seconds: " + argument;
                // Math.Round rounds halves to even, so 2.5 frames runs 2, and a wait shorter than
                // half a frame runs none. Wait returns here and so skips the extra frame at the
                // end of Run.
                EngineHost.RunFrames((int)Math.Round(seconds / EngineHost.FrameTime));
                return null;
            case "tap":
                EngineHost.Tap();
                break;
            case "key":
                if (!Enum.TryParse(argument, true, out KeyCode key))
                    return "no key " + argument;
                EngineHost.PressKey(key);
                break;
            case "click":
                // The ?. makes a missing object and an object without a Button end in the same
                // refusal; disabled or non-interactable buttons are refused too, matching what
                // View lists as pressable.
                Button button = Find(argument)?.GetComponent<Button>();
                if (button == null || !button.enabled || !button.interactable)
                    return "no button to press named " + argument;
                button.onClick.Invoke();
                break;
            case "hit":
                // "hit NAME by OTHER" plays the physics' part between two objects; the player is the default toucher.
                string[] names = argument.Split(" by ", 2);
                GameObject target = Touchable(names[0]);
                GameObject other = names.Length > 1 ? Touchable(names[1]) : UnityEngine.Object.FindObjectOfType<PlayerController>().gameObject;
                if (target == null || other == null)
                    return "nothing to touch named " + (target == null ? names[0] : names[1]);
                // Both directions and both message kinds are sent, so whichever trigger or
                // collision handler either object has gets called.
                target.SendMessage("OnTriggerEnter2D", other.GetComponent<Collider2D>());
                target.SendMessage("OnCollisionEnter2D", new Collision2D(other));
                other.SendMessage("OnTriggerEnter2D", target.GetComponent<Collider2D>());
                other.SendMessage("OnCollisionEnter2D", new Collision2D(target));
                break;
            case "app":
                string[] messages = { "pause", "resume", "blur", "focus" };
                // The index picks both message and flag: pause (0) and resume (1) send
                // OnApplicationPause with true and false, blur (2) and focus (3) send
                // OnApplicationFocus with false and true. Every object in Objects receives it,
                // active or not.
                int index = Array.IndexOf(messages, argument);
                if (index < 0)
                    return "no app event " + argument;
                foreach (GameObject gameObject in EngineHost.Objects)
                    gameObject.SendMessage(index < 2 ? "OnApplicationPause" : "OnApplicationFocus", index == 0 || index == 3);
                break;
            case "inspect":
                // Inspect returns without running a frame.
                return Inspect(argument);
            default:
                return "unknown command " + command + " (wait S, tap, key K, click NAME, hit NAME [by OTHER], app pause|resume|blur|focus, inspect NAME)";
        }
        // One frame after each accepted input lets scripts respond before View reads the state.
        EngineHost.RunFrames(1);
        return null;
    }

    static GameObject Touchable(string name)
    {
        // Besides being active, the object needs an enabled Collider2D.
        return EngineHost.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy
            && o.GetComponent<Collider2D>() is Collider2D c && c.enabled);
    }

    static string Inspect(string name)
    {
        // Falls back to an inactive object of that name, so hidden canvases and templates can
        // still be inspected.
        GameObject gameObject = Find(name) ?? EngineHost.Objects.FirstOrDefault(o => o.name == name);
        if (gameObject == null)
            return "no object named " + name;
        Transform t = gameObject.transform;
        // Position is the world position, while scale and rotation are local.
        StringBuilder text = new StringBuilder(name + ": active " + gameObject.activeInHierarchy + ", position " + t.position
            + ", scale " + t.localScale + ", rotation " + t.localEulerAngles);
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        if (sprite != null)
            text.Append(", colour " + sprite.color + ", sprite " + (sprite.sprite == null ? "none" : sprite.sprite.name) + (sprite.enabled ? "" : " (hidden)"));
        Graphic graphic = gameObject.GetComponent<Graphic>();
        if (graphic != null)
            text.Append(", colour " + graphic.color + (graphic is Image image ? ", fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) : ""));
        Animator animator = gameObject.GetComponent<Animator>();
        if (animator != null)
            text.Append(", animator " + (animator.currentState ?? "idle"));
        ParticleSystem particles = gameObject.GetComponent<ParticleSystem>();
        if (particles != null)
            text.Append(", particles " + (particles.isPlaying ? "playing" : "stopped"));
        Camera camera = gameObject.GetComponent<Camera>();
        if (camera != null)
            text.Append(", size " + camera.orthographicSize.ToString("0.##", CultureInfo.InvariantCulture) + ", background " + camera.backgroundColor);
        return text.ToString();
    }

    public static string View()
    {
        List<GameObject> live = EngineHost.Objects.Where(o => o.activeInHierarchy).ToList();
        StringBuilder view = new StringBuilder();
        view.AppendLine("canvases: " + string.Join(", ", Scenes.Canvases.Where(c => c.activeInHierarchy).Select(c => c.name)));
        view.AppendLine("buttons: " + string.Join(", ", live.Where(o => o.GetComponent<Button>() is Button b && b.enabled && b.interactable).Select(o => o.name)));
        // Texts on children named "Text" are labelled by their parent, so items copied from an
        // ItemList template show under their own names.
        foreach (Text text in live.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.enabled && t.text != ""))
            view.AppendLine("  " + (text.gameObject.name == "Text" ? text.transform.parent.gameObject.name : text.gameObject.name) + ": " + text.text);
        // Each entry TakeLog returns is printed once, after the screen lines.
        foreach (string logged in EngineHost.TakeLog())
            view.AppendLine("> " + logged);
        return view.ToString();
    }
}
