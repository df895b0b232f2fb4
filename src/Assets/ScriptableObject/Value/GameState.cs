/// <summary>
/// Game phases, from before play through loading to restart and loss.
/// </summary>
public enum GameState
{
    BeforeGame,
    InLevel,
    Pause,
    PreLoading,
    Loading,
    PostLoading,
    Restart,
    EndLose
}
