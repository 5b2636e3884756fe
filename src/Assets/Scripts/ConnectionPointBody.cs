using UnityEngine;

/// <summary>The scene side of a connection point; its NodeBody sets the point it stands for.</summary>
public class ConnectionPointBody : MonoBehaviour
{
    public ConnectionPointHandle handle;
}
