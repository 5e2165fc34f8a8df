/*
 * Moves a pooled bullet and returns it to the pool. Shot clears its velocity, pushes it forward
 * and schedules Despawn one second later. A trigger hit returns it sooner. Hitting something
 * tagged Cosmo_Crystal also spawns pool item 10 at the crystal and returns the crystal's parent.
 * Any other trigger except one tagged MainCamera just returns the bullet.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public Rigidbody rb;
    public float shotForce = 1000;

    readonly int moneyID = 10;

    public void Shot()
    {
        // Zeroing first keeps velocity left over from an earlier use out of the new shot.
        rb.velocity = Vector3.zero;
        rb.AddForce(transform.forward * shotForce);

        Invoke("Despawn", 1);
    }

    /// <summary>
    /// Returns the bullet when its second is over, unless a hit has already returned it.
    /// </summary>
    void Despawn()
    {
        if (gameObject.activeSelf)
        {
            PoolObjects.Instance.Despawn(this.gameObject);
        }
    }

    void Despawn(GameObject crystal)
    {
        PoolObjects.Instance.Despawn(crystal);
        PoolObjects.Instance.Despawn(this.gameObject);
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Cosmo_Crystal")
        {
            PoolObjects.Instance.SpawnByID(other.transform.position, other.transform.rotation, moneyID);
            Despawn(other.transform.parent.gameObject);
        }
        else if(other.tag != "MainCamera")
        {
            PoolObjects.Instance.Despawn(this.gameObject);
        }
    }
}
