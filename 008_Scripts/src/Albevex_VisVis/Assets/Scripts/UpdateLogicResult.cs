/// <summary>
/// The results reported per step of the update logic (UpdateLogic.StepDone).
/// </summary>
public enum UpdateLogicResult
{
    // check
    CheckInit,
    CheckSuccess,
    CheckFailed,
    CheckFailedInvalidNameserver,
    CheckNoNetwork = CheckFailedInvalidNameserver, // UpdateLogic's name for the server name resolution failure
    CheckNewApp,
    CheckNoUpdate,
    CheckAbort,

    // update
    UpdateInit,
    UpdateSuccess,
    UpdateFail,
    UpdateAbort,
    UpdateLanguage,
    UpdateContentToDisk,
    UpdateContentCheck,

    // restart
    RestartInit,
    RestartCountdown,
    RestartExecute
}
