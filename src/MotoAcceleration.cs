/*
 * Gives its racer a speed boost whenever this object enters a trigger tagged Acceleration.
 */
using UnityEngine;

public class MotoAcceleration : MonoBehaviour
{
    public Racer motoRacer;

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Acceleration")
        {
            motoRacer.AddSpeedToRacer();
        }
    }
}
