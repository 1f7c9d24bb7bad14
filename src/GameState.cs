/// <summary>
/// Lists the game's phases, from menu through play and pause to game over.
/// </summary>
public enum GameState
{
    inMenu,
    waitingForStart,
    inGame,
    paused,
    gameOver
}
