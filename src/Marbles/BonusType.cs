namespace Marbles
{
    /// <summary>
    /// Kind of a bonus piece: a colour pair, any colour, or dynamite.
    /// </summary>
    public enum BonusType
    {
        red_green,
        brown_yellow,
        gray_orange,
        blue_pink,
        allmarbles,
        dynamit
    }
}
