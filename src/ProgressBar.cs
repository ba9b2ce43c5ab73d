using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level's progress: its fill image moves to the given fraction, at once on a reset.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public Image fillImage;
    public float fillSpeed = 2f;
    float targetFill;

    void Update()
    {
        fillImage.fillAmount = Mathf.MoveTowards(fillImage.fillAmount, targetFill, Time.deltaTime * fillSpeed);
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void UpdateBar(float fraction, bool reset)
    {
        targetFill = fraction;
        if (reset)
            fillImage.fillAmount = fraction;
    }
}
