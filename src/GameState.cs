/// <summary>
/// Menu until a game starts; Start while the game-start screen waits for both fingers; Tutorial
/// for the first run's tutorials; Play while the run counts; Pause from any of the three before;
/// GameOver once the run has ended and its results show.
/// </summary>
public enum GameState
{
    Menu,
    Start,
    Tutorial,
    Play,
    Pause,
    GameOver
}
