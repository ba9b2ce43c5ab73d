/*
 * Slides the local x back and forth between x_left and x_right, reversing at each bound. Local y
 * and z are held at 0.
 */
using UnityEngine;

public class PingPongLocalPosition : MonoBehaviour
{
    private float newValue;
    public float x_left = -4f, x_right = 4f;
    public float direction = 1f;

    public float speed = 10f;

    void Update()
    {
        newValue = transform.localPosition.x + (speed * Time.deltaTime * direction);
        // Clamping puts x exactly on a bound, so the equality check below fires. For example, at
        // speed 10 starting from 0, x reaches 4 after 0.4 s.
        transform.localPosition = new Vector3(Mathf.Clamp(newValue, x_left, x_right), 0f, 0f);

        if (transform.localPosition.x == x_left || transform.localPosition.x == x_right)
        {
            direction *= -1;
        }
        
    }
}
