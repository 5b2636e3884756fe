/*
 * Replaces the material of the Renderer on the same object, looking that renderer up on every
 * call.
 */
using UnityEngine;

public class DoorSectorMaterialChanger : MonoBehaviour
{
    public void SetMaterial(Material material)
    {
        GetComponent<Renderer>().material = material;
    }
}
