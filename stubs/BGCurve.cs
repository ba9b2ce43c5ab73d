// Stand-in for BG Curve (BansheeGz.BGSpline.Components), an asset-store package: a cursor on a straight
// path from its object to pathEnd, placing the object it moves, and a component moving that cursor.
using UnityEngine;

namespace BansheeGz.BGSpline.Components
{
    public class BGCcCursor : MonoBehaviour
    {
        public Vector3 pathEnd;
        public Transform objectToMove;
        float distance;

        public float Length { get { return (pathEnd - transform.position).magnitude; } }

        public float Distance
        {
            get { return distance; }
            set
            {
                distance = value;
                if (objectToMove != null)
                    objectToMove.position = Vector3.Lerp(transform.position, pathEnd, DistanceRatio);
            }
        }

        public float DistanceRatio { get { return Length == 0f ? 0f : distance / Length; } }
    }

    /// <summary>While enabled it moves its cursor along the path at its speed, looping.</summary>
    public class BGCcCursorChangeLinear : MonoBehaviour
    {
        public BGCcCursor Cursor;
        public float Speed = 5f;

        void Update()
        {
            Cursor.Distance = (Cursor.Distance + Speed * Time.deltaTime) % Cursor.Length;
        }
    }
}
