namespace Tag
{
    /// <summary>
    /// Marks the player's own parts; Caster's clicks skip whatever carries it.
    /// </summary>
    public interface IPlayer
    {
    }
}
