/*
 * While FairMode is playing its animation, each DialogOpened from MainResources is answered at
 * once by calling HandleRatingLaterClicked. The component removes itself at Start when either
 * reference is unset.
 */
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;

public class RatingFairModeBlock : MonoBehaviour
{
	[SerializeField] private FairMode _fairMode;
	[SerializeField] private MainResources _mainResources;

	// Unity

	private void Start()
	{
		if (_mainResources == null || _fairMode == null)
		{
			this.ComponentDestroyDeleteEmptyGameObject();
			return;
		}

		_mainResources.DialogOpened += HandleRatingDialogOpened;
	}

	private void OnDestroy()
	{
		if (_mainResources != null)
		{
			_mainResources.DialogOpened -= HandleRatingDialogOpened;
		}
	}

	// Events

	private void HandleRatingDialogOpened()
	{
		if (_fairMode == null || _mainResources == null || !_fairMode.AnimationPlaying)
		{
			return;
		}

		_mainResources.HandleRatingLaterClicked();
	}
}
