/// <summary>
/// The steps of the update logic (UpdateLogic.StepDone): start, server check, content update, restart.
/// </summary>
public enum UpdateLogicSteo
{
    Init,
    Check,
    Update,
    RestartRequest
}
