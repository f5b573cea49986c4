namespace Marbles
{
    /// <summary>
    /// State of the game: play, end_game (board full, score dialog due), game_over, high_score.
    /// </summary>
    public enum GameState
    {
        play,
        end_game,
        game_over,
        high_score
    }
}
