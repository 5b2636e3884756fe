/*
 * Generate clears this object's children and then spawns quantityOfEach copies of each prefab
 * under it.
 */
using UnityEngine;

public class PrefabSpawner : MonoBehaviour
{
    public GameObject[] prefabs;
    public int quantityOfEach = 20;

    public void Generate()
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }
        
        foreach (var prefab in prefabs)
        {
            for (int i = 0; i < quantityOfEach; i++)
            {
                // Passing true keeps each copy's world position from the prefab instead of
                // reinterpreting it as local.
                Instantiate(prefab, transform, true);
            }
        }
    }
}
