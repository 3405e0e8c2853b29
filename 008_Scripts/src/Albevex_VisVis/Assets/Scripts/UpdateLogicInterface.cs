/*
 * Finds the first UpdateLogic in the scene when needed and forwards start requests to it, doing
 * nothing when there is none.
 */
using UnityEngine;

public class UpdateLogicInterface : MonoBehaviour
{
    private UpdateLogic _updateLogic;
    public UpdateLogic UpdateLogic
    {
        get
        {
            // Unity's null check also treats a destroyed instance as null, so a new search runs
            // once it is gone.
            if (_updateLogic == null)
            { _updateLogic = FindObjectOfType<UpdateLogic>(); }

            return _updateLogic;
        }
    }

    public void StartProcess()
    {
        if (UpdateLogic != null)
        {
            UpdateLogic.StartProcess();
        }
    }

    public void StartProcessAutomatic()
    {
        if (UpdateLogic != null)
        {
            UpdateLogic.StartProcessAutomatic();
        }
    }
}
