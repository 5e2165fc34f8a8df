/*
 * When a tagged spawned object enters this trigger, it goes back to the pool, which deactivates it
 * for reuse; untagged or other-tagged colliders are ignored.
 */
using UnityEngine;

public class ObstacleDeactivate : MonoBehaviour
{
    public PoolObjects pool;

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Obstacle")
        {
            pool.Despawn(other.gameObject);
        }
        if(other.tag == "Star")
        {
            pool.Despawn(other.gameObject);
        }
        if (other.tag == "Cosmo-Filling")
        {
            pool.Despawn(other.gameObject);
        }
        if (other.tag == "Money")
        {
            pool.Despawn(other.gameObject);
        }
        // A crystal's collider sits on a child, so its parent object is the one returned to the
        // pool.
        if (other.tag == "Cosmo_Crystal")
        {
            pool.Despawn(other.transform.parent.gameObject);
        }
        if(other.tag == "Cosmo-War")
        {
            pool.Despawn(other.gameObject);
        }
        if (other.tag == "Acceleration")
        {
            pool.Despawn(other.gameObject);
        }
    }
}
