/*
 * Names the side from which enemies spawn: left, right or both.
 */
namespace SpawnEnemy
{
    public enum SpawnSide
    {
        Left,
        Right,
        Both,
    }
}
