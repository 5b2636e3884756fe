using UnityEngine;

/// <summary>Shows an amount: its first `step` children are on, the rest off.</summary>
public class BaseStepIndicator : MonoBehaviour
{
    public int step;

    public void SetState(int step)
    {
        this.step = step;
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(i < step);
        }
    }
}
