namespace Marbles
{
    /// <summary>
    /// Colour of a plain marble. empty comes first, so bonuses and bombs keep it as their type.
    /// </summary>
    public enum MarblesType
    {
        empty,
        gray,
        green,
        orange,
        pink,
        red,
        blue,
        yellow,
        brown
    }
}
