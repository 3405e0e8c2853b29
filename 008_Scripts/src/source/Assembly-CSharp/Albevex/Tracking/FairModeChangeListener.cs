/*
 * Sets TrackingData.UserMode to "Fair" once fair mode has stayed active for _minutesToWait
 * minutes, and back to "Normal" when it is deactivated. Initialize stores the model and subscribes
 * to both FairMode events, and OnDestroy removes them. A single coroutine handle holds the pending
 * delay, so repeated activations start no extra timer.
 */
using System.Collections;
using UnityEngine;
namespace NordaVan.Albevex.Tracking
{
	public class FairModeChangeListener : MonoBehaviour
	{
		[SerializeField]
		[UnityEngine.Serialization.FormerlySerializedAsAttribute("fairMode")]
		private FairMode _fairMode;

		[SerializeField]
		private float _minutesToWait = 1f;

		private Coroutine waitForStatusUpdate;

		private TrackingData Model
		{
			get;
			set;
		}

		public void Initialize(TrackingData model)
		{
			Model = model;
			Register();
		}

		private void OnDestroy()
		{
			Unregister();
		}

		private void Register()
		{
			// Removing first keeps a repeated Initialize from adding each handler twice.
			Unregister();
			if (_fairMode != null)
			{
				_fairMode.FairModeActivated.AddListener(HandleFairModeActivated);
				_fairMode.FairModeDeactivatated.AddListener(HandleFairModeDeactivated);
			}
		}

		private void Unregister()
		{
			if (_fairMode != null)
			{
				_fairMode.FairModeActivated.RemoveListener(HandleFairModeActivated);
				_fairMode.FairModeDeactivatated.RemoveListener(HandleFairModeDeactivated);
			}
		}

		private void HandleFairModeActivated()
		{
			if (waitForStatusUpdate == null)
			{
				waitForStatusUpdate = StartCoroutine(TryToUpdateFairModeStatusAfterFewMinutes(_minutesToWait));
			}
		}

		private void HandleFairModeDeactivated()
		{
			// This cancels a pending delay so "Fair" is not written after deactivation. Clearing
			// the handle lets the next activation start a new timer.
			StopCoroutine(waitForStatusUpdate);
			waitForStatusUpdate = null;
			Model.UserMode = "Normal";
		}

		private IEnumerator TryToUpdateFairModeStatusAfterFewMinutes(float minutes)
		{
			// The delay converts minutes to seconds: the default of 1 waits 60 s. After the delay
			// the handle stays set, so later activations start nothing until a deactivation clears
			// it.
			yield return new WaitForSeconds(minutes * 60f);
			Model.UserMode = "Fair";
		}
	}
}
