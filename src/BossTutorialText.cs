using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hides its sprite after the set number of seconds by making it fully transparent.
/// </summary>
public class BossTutorialText : MonoBehaviour
{
    public float secondsBeforeDisappearing;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Hide());
    }

    IEnumerator Hide()
    {
        yield return new WaitForSeconds(secondsBeforeDisappearing);
        GetComponent<SpriteRenderer>().color = new Color(0f, 0f, 0f, 0f);
        yield return null;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
