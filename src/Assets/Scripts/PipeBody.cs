/*
 * Lays a pipe between the world positions of a connection pair: it is centred at their midpoint,
 * faces the second end and is stretched along local z to their distance; for example, ends 4 m
 * apart give a z scale of 4.
 */
using UnityEngine;

public unsafe class PipeBody : MonoBehaviour
{
    public ConnectionPair connection;

    public void setup(ConnectionPair connection, bool useDelay)
    {
        this.connection = connection;
        var world = SystemHolder.instance.world;
        Vector3 a = world.get(connection.a)->getPosition(world);
        Vector3 b = world.get(connection.b)->getPosition(world);
        transform.position = (a + b) * 0.5f;
        transform.LookAt(b);
        transform.localScale = new Vector3(1, 1, Vector3.Distance(a, b));
    }
}
