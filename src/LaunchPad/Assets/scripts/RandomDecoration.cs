/*
 * Activates one randomly chosen child and deactivates all the others.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class RandomDecoration : MonoBehaviour
{

    public void MakeRandomSelection()
    {
        var childCount = this.transform.childCount;

        // The integer Random.Range excludes its upper bound, so the index is in [0, childCount);
        // with no children, the loop does nothing.
        var childToActive = Random.Range(0, childCount);
        for (int i = 0; i < childCount; i++)
        {
            this.transform.GetChild(i).gameObject.SetActive(i == childToActive);
        }
    }
}
