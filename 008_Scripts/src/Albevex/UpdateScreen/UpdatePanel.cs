/*
 * Drives the update screen's buttons, state text and indicators from three kinds of events: the
 * update check starting and finishing, the state of the running update process, and progress of
 * single file operations. Initialize sets the idle state. A check locks both buttons; when it
 * finishes, the check button unlocks, and the update button is enabled only for new content, not
 * for a new app. While an update runs, the update button shows the abort label and the state text
 * follows each operation. Every private setter skips unassigned UI references.
 */
namespace NordaVan.Albevex
{
    using System;
    using UnityEngine;
    using UnityEngine.UI;
    using System.IO;
    using TCoreContent.TUtilities.TLocalisation;
    using TCoreContent.TUtilities.TLocalisation.TUI;

    public class UpdatePanel : MonoBehaviour
    {
        #region private members

        [SerializeField]
        private Button _buttonUpdate;

        [SerializeField]
        private Button _buttonUpdateCheck;

        [SerializeField]
        private UILocalisedText _textButtonUpdate;

        [SerializeField]
        private UILocalisedText _textUpdateState;

        [SerializeField]
        private Text _textUpdateOperationProcess;

        [SerializeField]
        private GameObject _goWorkingIndicator;

        [SerializeField]
        private GameObject _goProgressBar;

        [SerializeField]
        private GameObject _goProcessStatus;

        #endregion private members

        #region public attributes

        /// <summary>
        /// Only this class toggles the update button, while the check button's state can also be
        /// set from outside.
        /// </summary>
        private bool ButtonUpdateEnabled
        {
            set
            {
                if (_buttonUpdate != null) _buttonUpdate.interactable = value;
            }
        }
        public bool ButtonUpdateCheckEnabled
        {
            set
            {
                if (_buttonUpdateCheck != null) _buttonUpdateCheck.interactable = value;
            }
        }

        private bool ShowWorkingIndicator
        {
            set
            {
                if (_goWorkingIndicator != null) _goWorkingIndicator.SetActive(value);
            }
        }
        private bool ShowProgressBar
        {
            set
            {
                if (_goProgressBar != null) _goProgressBar.SetActive(value);
            }
        }

        private bool ShowProcesStatus
        {
            set
            {
                if (_goProcessStatus != null) _goProcessStatus.SetActive(value);
            }
        }
        #endregion public attributes
        private string StateTextID
        {
            set
            {
                if(_textUpdateState != null) _textUpdateState.ID = value;
            }
        }

        private string ButtonUpdateTextID
        {
            set
            {
                if(_textButtonUpdate != null) _textButtonUpdate.ID = value;
            }
        }
        /// <summary>
        /// Sets the idle state the handlers below change from: only the check button is usable and
        /// all indicators are hidden.
        /// </summary>
        public void Initialize()
        {
            ButtonUpdateCheckEnabled = true;
            ButtonUpdateEnabled = false;

            ButtonUpdateTextID = "UPDATE_UPDATE";
            StateTextID = "UPDATE_STATE_INIT";

            ShowWorkingIndicator = false;
            ShowProgressBar = false;
            ShowProcesStatus = false;
        }

        ////////////////////////////////////
        // present functions
        public void HandleUpdateProcessData(UpdateProcessData data)
        {
            // Any state other than Done counts as running, so the button offers abort and the
            // working indicator shows.
            ButtonUpdateTextID = data.State == UpdateProcessState.Done ? "UPDATE_UPDATE" : "UPDATE_ABORT";
            ShowWorkingIndicator = data.State != UpdateProcessState.Done;

            if (data.State == UpdateProcessState.Done)
            {
                //  show if aborted or not
                StateTextID = data.Abort ? "UPDATE_STATE_ABORT" : ( data.ReturnCode == 0 ? "UPDATE_STATE_DONE_SUCCESS" : "UPDATE_STATE_DONE_FAIL");
                // After completion the update button is enabled again only if the run was aborted
                // or ended with a non-zero return code; a success leaves it disabled.
                ButtonUpdateEnabled = data.Abort || data.ReturnCode != 0;
            }
            else if (data.Abort)
            {
                // An abort requested while running disables the button and shows the aborting text
                // until a Done message arrives.
                ButtonUpdateEnabled = false;
                StateTextID = "UPDATE_STATE_ABORTING";
            }
        }

        public void HandleUpdateOperationProgressed(UpdateOperationData data)
        {
            // Progress 0 marks the start of an operation. The state text names the command, and
            // the process status area is shown only for downloads; commands not listed leave the
            // state text unchanged.
            if (data.Progress == 0)
            {
                //  show actual process and status
                ShowProcesStatus = data.Command == UpdateOperationCommand.Acquire;
                switch (data.Command)
                {
                    case UpdateOperationCommand.Acquire:
                        StateTextID = "UPDATE_STATE_DOWNLOAD";
                        break;
                    case UpdateOperationCommand.Move:
                        StateTextID = "UPDATE_STATE_MOVE";
                        break;
                    case UpdateOperationCommand.Delete:
                        StateTextID = "UPDATE_STATE_DELETE";
                        break;
                }
            }

            // At 100 the operation has finished, so the status area is hidden again.
            if (data.Progress == 100)
            {
                ShowProcesStatus = false;
            }

            // Only downloads show a file name. Path.GetFileName turns a source such as
            // "a/b/file.dat" into "file.dat".
            if (data.Command == UpdateOperationCommand.Acquire && _textUpdateOperationProcess != null)
            {
                string fileName = data.Source;    

                // If GetFileName throws, fileName keeps the raw source string, so some text is
                // still shown.
                try
                {
                    fileName = Path.GetFileName(data.Source);
                }
                catch (Exception e)
                {
                    Debug.Log("[UpdatePanel.HandleUpdateOperationProgressed] Exceptin: " + e);

                }
                _textUpdateOperationProcess.text = fileName;
            }
        }
        ////////////////////////////////////
        // check functions
        public void HandleUpdateCheckInit(UpdateCheckResponse response)
        {
            // Both buttons stay locked while the check runs; the response argument is not used
            // here.
            ButtonUpdateCheckEnabled = false;
            ButtonUpdateEnabled = false;
            StateTextID = "UPDATE_STATE_CHECK";
            ShowWorkingIndicator = true;
        }

        public void HandleUpdateCheckDone(UpdateCheckResponse response)
        {
            ButtonUpdateCheckEnabled = true;
            ShowWorkingIndicator = false;

            // A null response still unlocks the check button and hides the indicator, but leaves
            // the state text and update button as they were.
            if (response == null)
            {
                return;
            }

            // A new app version blocks content updates, and the early return also skips resetting
            // the button label below.
            if (response.NewAppAvailable)
            {
                ButtonUpdateEnabled = false;

                StateTextID = "UPDATE_STATE_NEWVERSION_WIN";
                return;
            }
            else
            {
                // The update button is enabled exactly when new content is available.
                ButtonUpdateEnabled = response.NewContentAvailable;
                StateTextID = response.NewContentAvailable ? "UPDATE_STATE_UPDATE_AVAILABLE" : "UPDATE_STATE_NOUPDATE_AVAILABLE";
            }

            // Resets the update button to its idle label.
            ButtonUpdateTextID = "UPDATE_UPDATE";
        }
    }
}
