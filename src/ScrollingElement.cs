/*
 * Scrolls the object toward x = xToReach at speed units per second, then snaps it to -xToReach so
 * it loops across the screen. It keeps its current y, and z is set to 0.
 */
using UnityEngine;

public class ScrollingElement : MonoBehaviour
{
    public float speed = 2f;
    public float direction = 1f;
    public float xToReach = 15f;
    Vector3 target;
    Vector3 restart;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Targets are rebuilt every frame from the current y, so the vertical position is kept.
        target = new Vector3(xToReach, transform.position.y, 0f);
        restart = new Vector3(-xToReach, transform.position.y, 0f);

        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);

        // MoveTowards lands exactly on xToReach, so this equality fires. With the defaults, one
        // pass covers 30 units and takes 15 s.
        if (transform.position.x == xToReach)
        {
            transform.position = restart;
        }
    }
}
