/*
 * On wake, removes the object's collider and then this component itself.
 */
using UnityEngine;

public class LevelChunk : MonoBehaviour
{
    void Awake()
    {
        Destroy(GetComponent<Collider>());

        Destroy(this);
    }

}
