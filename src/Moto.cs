/*
 * Turns a pivot to match an obstacle it enters. Each obstacle trigger picks 0 or 1 at random and
 * sets a target roll of the obstacle's z angle plus 0 or 180 degrees. Update then slerps toward
 * that target until StopGame clears start.
 */
using UnityEngine;

public class Moto : MonoBehaviour
{
    public Transform pivot;
    public float torqueSpeed = 5;

    private Quaternion rotation;
    public bool start;
    
    private int signature;

    public void StartGame()
    {
        signature = Random.Range(0, 2);
    }

    public void StopGame()
    {
        start = false;
    }

    void Update()
    {
        if (start)
        {
            pivot.localRotation = Quaternion.Slerp(pivot.localRotation, rotation, torqueSpeed * Time.deltaTime);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Obstacle"))
        {
            signature = Random.Range(0, 2);
            rotation = Quaternion.Euler(0, 0, other.transform.eulerAngles.z +  signature * 180);
            start = true;
        }
    }
}
