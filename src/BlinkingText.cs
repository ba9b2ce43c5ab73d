/*
 * Toggles the Text component every blinkTime seconds from Show until Hide.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows its text blinking until it is hidden.
/// </summary>
public class BlinkingText : MonoBehaviour
{
    public float blinkTime = 0.5f;

    public void Show()
    {
        gameObject.SetActive(true);
        // Cancels any earlier repeat, so calling Show twice does not blink twice as often.
        CancelInvoke();
        InvokeRepeating("Blink", blinkTime, blinkTime);
    }

    public void Hide()
    {
        CancelInvoke();
        gameObject.SetActive(false);
    }

    void Blink()
    {
        Text text = GetComponent<Text>();
        text.enabled = !text.enabled;
    }
}
