/*
 * A base part holding an owner object, with overridable visualization hooks that do nothing.
 */
using UnityEngine;

public class MachinePart : MonoBehaviour
{
    public GameObject owner;

    public virtual void updateVisualization()
    {

    }

    public virtual void resetVisualization()
    {

    }

    
}
