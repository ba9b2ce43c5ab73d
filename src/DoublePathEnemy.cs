using UnityEngine;
using BansheeGz.BGSpline.Components;

/// <summary>
/// Keeps this object's cursor at the same distance as the followed cursor, every frame.
/// </summary>
public class DoublePathEnemy : MonoBehaviour
{
    public BGCcCursorChangeLinear cursorToFollow;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        GetComponent<BGCcCursorChangeLinear>().Cursor.Distance = cursorToFollow.Cursor.Distance;
    }
}
