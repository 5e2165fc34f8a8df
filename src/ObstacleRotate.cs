/*
 * Spins the object about its local Z axis at rotateSpeed degrees per second while rotated is true,
 * in a direction picked once in Start.
 */
using UnityEngine;

public class ObstacleRotate : MonoBehaviour
{
    private int dir;

    public bool rotated = true;

    public float rotateSpeed = 1;

    private void Start()
    {
        // The integer range yields -10 to 9, so ten values give 1 and ten give -1.
        dir = Random.Range(-10, 10);

        if(dir >= 0)
        {
            dir = 1;
        }
        else if(dir < 0)
        {
            dir = -1;
        }
    }

    private void Update()
    {
        if(rotated)
        {
            transform.Rotate(0, 0, rotateSpeed * dir * Time.deltaTime);
        }
    }
}
