/*
 * Reuses components instead of recreating them: destroy deactivates an object and pushes it onto a
 * stack, and instantiate pops the most recently released one and reactivates it. prefab is cloned
 * only when the stack is empty and is otherwise ignored, so a pool should only hold copies of one
 * prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool<T> where T : Component
{
    private readonly Stack<T> pool = new Stack<T>();

    public T instantiate(T prefab)
    {
        if (pool.Count == 0)
        {
            return Object.Instantiate(prefab);
        }
        var obj = pool.Pop();
        obj.gameObject.SetActive(true);
        return obj;
    }

    public void destroy(T obj)
    {
        obj.gameObject.SetActive(false);
        pool.Push(obj);
    }
}
