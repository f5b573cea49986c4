namespace Marbles
{
    /// <summary>
    /// normal, picked (pulsing) or returnToOS (growing back after a pick).
    /// </summary>
    public enum MarbleState
    {
        normal,
        picked,
        returnToOS
    }
}
