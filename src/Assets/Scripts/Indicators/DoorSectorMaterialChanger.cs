using UnityEngine;

/// <summary>Gives a door part its sector's material.</summary>
public class DoorSectorMaterialChanger : MonoBehaviour
{
    public void SetMaterial(Material material)
    {
        GetComponent<Renderer>().material = material;
    }
}
