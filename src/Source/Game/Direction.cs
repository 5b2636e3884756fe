// Clockwise, so that (Direction)((k + rotationIndex) % 4) turns with a chunk's rotation.
public enum Direction
{
    Up,
    Right,
    Down,
    Left
}
