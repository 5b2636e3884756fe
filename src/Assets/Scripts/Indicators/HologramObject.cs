/*
 * Shows or hides the whole hologram by activating its own object and, separately, switches between
 * the ok and error children, skipping any child that is not assigned.
 */
using UnityEngine;

public class HologramObject : MonoBehaviour
{
    public GameObject okObject;
    public GameObject errorObject;

    public void HologramVisibility(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void SetState(bool ok)
    {
        if (okObject != null) okObject.SetActive(ok);
        if (errorObject != null) errorObject.SetActive(!ok);
    }
}
