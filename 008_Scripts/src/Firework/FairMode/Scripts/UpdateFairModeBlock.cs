/*
 * Blocks fair mode while an update step reports one of five in-progress results; any other result
 * sets CanTrigger back to true.
 */
using UnityEngine;

public class UpdateFairModeBlock : MonoBehaviour
{
	[SerializeField] private FairMode _fairMode;

	// Events

	public void HandleUpdateStep(UpdateLogicStepResult stepResult)
	{
		if (_fairMode == null)
		{
			return;
		}

		// Do not start when there is work to do

		var canTrigger = true;

		switch (stepResult.Result)
		{
			case UpdateLogicResult.CheckInit:
			case UpdateLogicResult.UpdateInit:
			case UpdateLogicResult.UpdateLanguage:
			case UpdateLogicResult.UpdateContentToDisk:
			case UpdateLogicResult.UpdateContentCheck:
				canTrigger = false;
				break;
		}

		_fairMode.CanTrigger = canTrigger;
	}
}
