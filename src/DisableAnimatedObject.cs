/*
 * Exposes one public method that deactivates the GameObject this component sits on.
 */
using UnityEngine;

public class DisableAnimatedObject : MonoBehaviour
{
    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
