namespace Marbles
{
    /// <summary>
    /// A bomb clears its row (horizontal) or its column (vertical).
    /// </summary>
    public enum BombType
    {
        horisontalbomb,
        verticalbomb
    }
}
