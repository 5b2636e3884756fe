/*
 * Two components with no behaviour; LevelDoorPrefab only stores its allowed connection type.
 */
using Unity.VisualScripting;
using UnityEngine;

public class LevelConnection : MonoBehaviour
{

}

public class LevelDoorPrefab : MonoBehaviour
{
    public LevelConnectionType allowedConnectionType;
}
