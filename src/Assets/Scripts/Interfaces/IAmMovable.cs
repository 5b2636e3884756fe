using UnityEngine;

public interface IAmMovable
{
    PropHandle GetHandle();
    GameObject GetGameObject();
}
