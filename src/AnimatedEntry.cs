using System.Collections;
using UnityEngine;

/// <summary>
/// Shows its object by scaling it up over effectTime, and hides it by scaling it down, then
/// deactivating it. Unscaled time, so it also runs while the game is frozen.
/// </summary>
public class AnimatedEntry : MonoBehaviour
{
    public float effectTime = 0.25f;

    public void Show()
    {
        gameObject.SetActive(true);
        transform.localScale = new Vector3(0f, 0f, 1f);
        StopAllCoroutines();
        StartCoroutine(ScaleTo(1f, false));
    }

    public void Hide()
    {
        // An inactive object can run no animation, so it is only kept hidden.
        if (!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }

        StopAllCoroutines();
        StartCoroutine(ScaleTo(0f, true));
    }

    IEnumerator ScaleTo(float scaleTo, bool deactivateAfter)
    {
        float scaleFrom = transform.localScale.x;
        float time = 0f;
        do
        {
            time += Time.unscaledDeltaTime;
            float scale = Mathf.Lerp(scaleFrom, scaleTo, time / effectTime);
            transform.localScale = new Vector3(scale, scale, 1f);
            yield return null;
        }
        while (time < effectTime);

        if (deactivateAfter)
            gameObject.SetActive(false);
    }
}
