/*
 * Activates the first step children in order and deactivates the rest; a step of zero or less
 * hides all of them, and a step at or above the child count shows all.
 */
using UnityEngine;

public class BaseStepIndicator : MonoBehaviour
{
    public void SetState(int step)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i < step);
        }
    }
}
