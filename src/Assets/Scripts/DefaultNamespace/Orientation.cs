/*
 * Four directions, visible only inside the assembly; Left is the zero default.
 */
namespace DefaultNamespace
{
    internal enum Orientation
    {
        Left,
        Right,
        Up,
        Down
    }
}
