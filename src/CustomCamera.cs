/*
 * Zooms the main orthographic camera out from its starting size to 18 on start, and back in on
 * request, at 5 units per second.
 */
using UnityEngine;

public class CustomCamera : MonoBehaviour
{
    float cameraStartSize;
    float cameraSizeTo = 18f;
    float speed = 5f;
    bool isZoomingOut;
    bool isZoomingIn;

    // Start is called before the first frame update
    void Start()
    {
        cameraStartSize = Camera.main.orthographicSize;
        StartZoomOut();
    }

    // Update is called once per frame
    void Update()
    {
        // Clamping first keeps the size between the start size and 18, trimming any overshoot from
        // the previous frame's step.
        Camera.main.orthographicSize = Mathf.Clamp(Camera.main.orthographicSize, cameraStartSize, cameraSizeTo);

        if (isZoomingOut)
        {
            if (Camera.main.orthographicSize < cameraSizeTo)
            {
                Camera.main.orthographicSize += Time.deltaTime * speed;
            }
            else
            {
                isZoomingOut = false;
            }
        }
        else if (isZoomingIn)
        {
            if (Camera.main.orthographicSize > cameraStartSize)
            {
                Camera.main.orthographicSize -= Time.deltaTime * speed;
            }
            else
            {
                isZoomingIn = false;
            }
        }
    }

    public void StartZoomOut()
    {
        // The flags are set as a pair, so a new request replaces the other zoom direction.
        isZoomingOut = true;
        isZoomingIn = false;
    }

    public void StartZoomIn()
    {
        isZoomingOut = false;
        isZoomingIn = true;
    }
}
