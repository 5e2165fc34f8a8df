/*
 * Makes this object trail followPathObject. Start snaps it to the target's pose, then each frame
 * position and rotation move toward the target by a fraction of speed × smoothed frame time.
 */
using UnityEngine;

public class PlayerMover : MonoBehaviour
{
    public Transform followPathObject;
    public float speed = 5;

    void Start()
    {
        if(followPathObject != null)
        {
            transform.position = followPathObject.position;
            transform.rotation = followPathObject.rotation;
        }
    }
    
    void Update()
    {
        if(followPathObject == null)
            return;

        // With speed 5 and a 0.02 s frame the fraction is 0.1, closing a tenth of the remaining
        // gap.
        transform.position = Vector3.Lerp(transform.position, followPathObject.position, speed * Time.smoothDeltaTime);
        transform.rotation = Quaternion.Slerp(transform.rotation, followPathObject.rotation, speed * Time.smoothDeltaTime);
    }
}
