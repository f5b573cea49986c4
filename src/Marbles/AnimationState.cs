namespace Marbles
{
    /// <summary>
    /// go is true while a marble travels along its path.
    /// </summary>
    public struct AnimationState
    {
        public bool go;
    }
}
