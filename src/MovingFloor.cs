using UnityEngine;

public class MovingFloor : MonoBehaviour
{
    public Vector3 a;
    public Vector3 b;
    public float speed;

    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        // PingPong makes t go 0 to 1 and back, so speed 0.5 gives a 2 second trip from a to b.
        float t = Mathf.PingPong(Time.time * speed, 1.0f);
        transform.position = Vector3.Lerp(a, b, t);
    }
}
