/*
 * Runs an update flow. A start call records manual or automatic mode, announces Init and asks the
 * update checker to check. Check and update-client results arrive through the public Handle
 * methods, and each becomes an UpdateLogicStepResult broadcast on one event. In automatic mode a
 * successful check requests the update; a successful update schedules an application restart with
 * a countdown, or restarts at once when this object is inactive.
 */
using System;
using System.Collections;
using NordaVan.Albevex;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class UpdateLogicStepResultArgumentEvent : UnityEvent<UpdateLogicStepResult>
{ }

/// <summary>
/// The payload broadcast for each step: Step gives the phase, Result gives the outcome, and only
/// that phase's own response field is filled.
/// </summary>
public class UpdateLogicStepResult
{
    public bool AutomaticMode { get; set; } = false;
    public UpdateCheckResponse CheckResponse { get; set; }
    public UpdateProcessData UpdateResponse { get; set; }
    public UpdateLogicSteo Step { get; set; }
    public UpdateLogicResult Result { get; set; }
    /// <summary>
    /// Seconds left; set only during the restart countdown.
    /// </summary>
    public int RestartCountdown { get; set; }
}

public class UpdateLogic : MonoBehaviour
{
    [SerializeField, ReorderableEvent]
    private UpdateLogicStepResultArgumentEvent _stepDone = new UpdateLogicStepResultArgumentEvent();

    [SerializeField]
    private UpdateCheckInterface _updateCheck;

    [SerializeField]
    private UpdateClient3 _updateClient3;

    /// <summary>
    /// Kept across calls so StartProcessKeepAutomatic can repeat a run in the same mode, and copied
    /// into every step result.
    /// </summary>
    private bool _automaticMode = false;
    private Coroutine _restartCoroutine = null;

    public bool AutomaticMode => _automaticMode;

    public void StartProcess()
    {
        StartProcessIntern(false);
    }
    public void StartProcessAutomatic()
    {
        StartProcessIntern(true);
    }
    public void StartProcessKeepAutomatic()
    {
        StartProcessIntern(_automaticMode);
    }

    private void StartProcessIntern(bool automated)
    {
        _automaticMode = automated;

        if (_stepDone != null)
        { _stepDone.Invoke(new UpdateLogicStepResult() { AutomaticMode = _automaticMode, Step = UpdateLogicSteo.Init }); }

        _updateCheck.Check(true);
    }

    //api.updatecheck events
    public void HandleCheckInit(UpdateCheckResponse response)
    {
        var logicData = GetCheckResult(response);
        logicData.Result = UpdateLogicResult.CheckInit;
        OnStepDone(logicData);
    }
    public void HandleCheckDone(UpdateCheckResponse response)
    {
        // A null response is dropped without any step event.
        if (response == null)
        { return; }

        var logicData = GetCheckResult(response);
        UpdateLogicResult result = UpdateLogicResult.CheckFailed;

        // Only the success branch leaves this true, so in automatic mode only a check with new
        // content and no error, abort or new app goes on to the update.
        bool automaticCheck = true;

        // Order matters: a negative return code wins over the other flags, so a failed check that
        // reports a new app is still reported as failed.
        if (response.ReturnCode < 0)
        {
            // -20 (name resolution failure) is reported as no network; every other negative code
            // is reported as a general failure.
            result = response.ReturnCode == UpdateReturnCodes.WebClientServerNameResolutionFailure
                ? UpdateLogicResult.CheckNoNetwork
                : UpdateLogicResult.CheckFailed;

            automaticCheck = false;
        }
        else if (response.Aborted)
        {
            result = UpdateLogicResult.CheckAbort;
            automaticCheck = false;
        }
        else if (response.NewAppAvailable)
        {
            result = UpdateLogicResult.CheckNewApp;
            automaticCheck = false;
        }
        else if(response.NewContentAvailable == false)
        {
            result = UpdateLogicResult.CheckNoUpdate;
            automaticCheck = false;
        }
        else
        {
            result = UpdateLogicResult.CheckSuccess;
        }

        logicData.Result = result;
        OnStepDone(logicData);

        if (_automaticMode && automaticCheck)
        {
            _updateClient3.RequestUpdate();
        }
    }
    private UpdateLogicStepResult GetCheckResult(UpdateCheckResponse response)
    {
        return new UpdateLogicStepResult()
        {
            Step = UpdateLogicSteo.Check,
            CheckResponse = response,
            AutomaticMode = _automaticMode
        };
    }

    //api.updateclient3 events
    public void HandleUpdateProcessInit(UpdateProcessData data)
    {
        var logicData = GetUpdateResult(data);
        logicData.Result = UpdateLogicResult.UpdateInit;
        OnStepDone(logicData);
    }
    public void HandleUpdateProcessDoneSuccess(UpdateProcessData data)
    {
        var logicData = GetUpdateResult(data);
        logicData.Result = UpdateLogicResult.UpdateSuccess;
        OnStepDone(logicData);

        // The restart follows the success event, so listeners see UpdateSuccess before any restart
        // steps.
        RestartApplication();
    }
    public void HandleUpdateProcessDoneFail(UpdateProcessData data)
    {
        var logicData = GetUpdateResult(data);
        logicData.Result = UpdateLogicResult.UpdateFail;
        OnStepDone(logicData);
    }
    public void HandleUpdateProcessAbort(UpdateProcessData data)
    {
        var logicData = GetUpdateResult(data);
        // An abort is reported the same way as a failure.
        logicData.Result = UpdateLogicResult.UpdateFail;
        OnStepDone(logicData);
    }
    private UpdateLogicStepResult GetUpdateResult(UpdateProcessData data)
    {
        return new UpdateLogicStepResult()
        {
            Step = UpdateLogicSteo.Update,
            UpdateResponse = data,
            AutomaticMode = _automaticMode
        };
    }

    private void RestartApplication()
    {
        // The countdown starts at 3 seconds in automatic mode and at 10 otherwise.
        int seconds = _automaticMode ? 3 : 10;
        // Stops any countdown already running so that two countdowns cannot overlap.
        CancelRestart();
        // Coroutines cannot start on an inactive GameObject, so in that case the restart happens
        // at once and sends its own RestartExecute event.
        if (gameObject.activeInHierarchy)
        {
            _restartCoroutine = StartCoroutine(RestartApplicationCoroutine(seconds));
        }
        else
        {
            DoRestart();
        }
    }
    private void CancelRestart()
    {
        if (_restartCoroutine != null)
        { StopCoroutine(_restartCoroutine); }
    }
    private IEnumerator RestartApplicationCoroutine(int seconds)
    {
        // One result object is reused and changed for every event of this countdown, so listeners
        // that keep the reference will see later values.
        var stepResult = new UpdateLogicStepResult()
        {
            Step = UpdateLogicSteo.RestartRequest,
            Result = UpdateLogicResult.RestartInit,
            AutomaticMode = _automaticMode
        };

        OnStepDone(stepResult);

        // The countdown includes 0: for 3 seconds the events carry 3, 2, 1 and 0, one second
        // apart, so the restart comes about 4 seconds after RestartInit.
        for (int i = seconds; i >= 0; --i)
        {
            stepResult.RestartCountdown = i;
            stepResult.Result = UpdateLogicResult.RestartCountdown;
            OnStepDone(stepResult);

            yield return new WaitForSeconds(1);
        }

        stepResult.Result = UpdateLogicResult.RestartExecute;
        OnStepDone(stepResult);

        yield return null; //wait for next frame

        // Cleared first so that CancelRestart in DoRestartInternal does not stop this running
        // coroutine; false is passed because RestartExecute was already sent.
        _restartCoroutine = null;
        DoRestartInternal(false);
    }

    //interface for restart to restart manually
    public void DoRestart()
    {
        DoRestartInternal(true);
    }

    /// <summary>
    /// Cancels any pending countdown, announces RestartExecute if asked to, then reloads the start
    /// scene.
    /// </summary>
    private void DoRestartInternal(bool invokeEvent)
    {
        CancelRestart();

        if (invokeEvent)
        {
            var stepResult = new UpdateLogicStepResult()
            {
                Step = UpdateLogicSteo.RestartRequest,
                Result = UpdateLogicResult.RestartExecute,
                AutomaticMode = _automaticMode
            };
            OnStepDone(stepResult);
        }

        SceneStackInterface.LoadStartSceneStatic(true, false);
    }

    private void OnStepDone(UpdateLogicStepResult stepResult)
    {
        if (_stepDone != null)
        { _stepDone.Invoke(stepResult); }
    }
}
