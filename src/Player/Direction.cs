/*
 * Four facing directions whose integer values do not follow declaration order.
 */
namespace Player
{
    public enum Direction
    {
        Up = 4,
        Down = 1,
        Left = 2,
        Right = 3,
    }
}
