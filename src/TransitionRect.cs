using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Full-screen image that covers the screen while scenes change. FadeIn fades to opaque and then calls
/// FadeOut, which switches to the scene, when one is named, and fades back to clear.
/// </summary>
public class TransitionRect : MonoBehaviour
{
    public GameManager gameManager;
    public float fadeTime = 0.5f;

    public void FadeIn(string scene)
    {
        StopAllCoroutines();
        StartCoroutine(Fade(0f, 1f, scene));
    }

    public void FadeOut(string scene)
    {
        if (scene == "Game")
        {
            UnloadGameScene();
            SceneManager.LoadScene("Game", LoadSceneMode.Additive);
            gameManager.SetupMenus();
            gameManager.ResetScore();
            gameManager.isGameStarted = true;
        }
        else if (scene == "Title")
        {
            UnloadGameScene();
            gameManager.ShowStartMenu();
        }

        StopAllCoroutines();
        StartCoroutine(Fade(1f, 0f, null));
    }

    void UnloadGameScene()
    {
        if (SceneManager.GetSceneByName("Game").isLoaded)
            SceneManager.UnloadSceneAsync("Game");
    }

    // Unscaled time, so a fade also runs while the game is frozen.
    IEnumerator Fade(float alphaFrom, float alphaTo, string sceneAfter)
    {
        Image image = GetComponent<Image>();
        float time = 0f;
        do
        {
            time += Time.unscaledDeltaTime;
            image.color = new Color(0f, 0f, 0f, Mathf.Lerp(alphaFrom, alphaTo, time / fadeTime));
            yield return null;
        }
        while (time < fadeTime);

        if (sceneAfter != null)
            FadeOut(sceneAfter);
    }
}
