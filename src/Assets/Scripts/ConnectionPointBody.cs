/*
 * Holds the ConnectionPointHandle that NodeBody.setup assigns to this point.
 */
using UnityEngine;

public class ConnectionPointBody : MonoBehaviour
{
    public ConnectionPointHandle handle;
}
