namespace Marbles
{
    /// <summary>
    /// Sounds that Stage.playSoundFromResource is asked for.
    /// </summary>
    public enum SoundType
    {
        picked,
        unplicked,
        unable_move,
        cut
    }
}
