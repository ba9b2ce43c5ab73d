/*
 * Moves the object toward moveTo at 2 units per second, stepping on fixed updates, until its x
 * matches the target's x.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LavaWaterfall : MonoBehaviour
{
    public Vector3 moveTo;

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(MoveTo());
    }

    private IEnumerator MoveTo()
    {
        do
        {
            transform.position = Vector3.MoveTowards(transform.position, moveTo, Time.deltaTime * 2f);
            yield return new WaitForFixedUpdate();
        } while (transform.position.x != moveTo.x);

        yield return null;
    }
}
