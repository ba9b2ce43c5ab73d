/*
 * Holds the two timings that EndingKey reads for one ending text.
 */
using UnityEngine;

public class EndingText : MonoBehaviour
{
    public float timeToShow;
    public float timeWithNothingAfter;
}
