/*
 * Meant to be wired as a listener. HandleUpdateProcessDataChanged raises at most one of the four
 * serialized events per report and passes on the same data object. Null data and reports in the
 * Running state raise nothing.
 */
using UnityEngine;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;

namespace NordaVan.Albevex
{
    /// <summary>
    /// Splits the process data an update client reports (UpdateClient3.UpdateProcessDataChanged) by its state and outcome,
    /// for listeners that handle one case each (UpdateLogic.HandleUpdateProcessInit/DoneSuccess/DoneFail/Abort,
    /// ContentInfoStore.HandleUpdateDoneSuccess): started; done with return code 0; done aborted; done with any other code.
    /// </summary>
    public class UpdateProcessStateEvents : MonoBehaviour
    {
        #region public members - events

        [SerializeField, ReorderableEvent]
        public UpdateProcessDataArgumentEvent _processStarted = new UpdateProcessDataArgumentEvent();

        [SerializeField, ReorderableEvent]
        public UpdateProcessDataArgumentEvent _processDoneSuccess = new UpdateProcessDataArgumentEvent();

        [SerializeField, ReorderableEvent]
        public UpdateProcessDataArgumentEvent _processDoneFail = new UpdateProcessDataArgumentEvent();

        [SerializeField, ReorderableEvent]
        public UpdateProcessDataArgumentEvent _processAborted = new UpdateProcessDataArgumentEvent();

        #endregion public members - events

        #region public methods

        public void HandleUpdateProcessDataChanged(UpdateProcessData data)
        {
            if (data == null)
            {
                return;
            }

            if (data.State == UpdateProcessState.Started)
            {
                InvokeEvent(_processStarted, data);
            }
            else if (data.State == UpdateProcessState.Done)
            {
                // Abort takes precedence over the return code: an aborted process with ReturnCode
                // 0 goes to _processAborted, not to _processDoneSuccess. Done with Abort false and
                // ReturnCode -1 raises _processDoneFail.
                InvokeEvent(data.Abort ? _processAborted : (data.ReturnCode == 0 ? _processDoneSuccess : _processDoneFail), data);
            }
        }

        #endregion public methods

        #region private methods

        /// <summary>
        /// A null event is skipped, because the public event fields can be set to null from
        /// outside.
        /// </summary>
        private static void InvokeEvent(UpdateProcessDataArgumentEvent unityEvent, UpdateProcessData data)
        {
            if (unityEvent != null)
            {
                unityEvent.Invoke(data);
            }
        }

        #endregion private methods
    }
}
