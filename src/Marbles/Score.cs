namespace Marbles
{
    /// <summary>
    /// One line of the high-score list.
    /// </summary>
    public class Score
    {
        public string points;
        public string name;
    }
}
