/*
 * A component that only stores a pipe type set on its object.
 */
using UnityEngine;

public class LineToPipeImporter : MonoBehaviour
{
    public PipeType pipeType;
}
