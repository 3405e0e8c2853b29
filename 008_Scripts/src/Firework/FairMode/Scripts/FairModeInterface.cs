/*
 * Finds the scene's FairMode at Start and re-raises its three change notifications (active state,
 * animation playing, idle time) through serialized UnityEvents, so listeners wired in the
 * inspector can react. Start subscribes first and then pushes each current value once, so
 * listeners get the starting state without waiting for a change. OnDestroy removes the same three
 * handlers.
 */
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;

public class FairModeInterface : MonoBehaviour
{
	/// <summary>
	/// Static, so all instances share it and each Start overwrites it; until a Start has found a
	/// FairMode, reading or writing IdleTime throws a NullReferenceException.
	/// </summary>
	private static FairMode _fairMode;

	public BoolArgumentEvent FairModeActiveChanged = new BoolArgumentEvent();
	public BoolArgumentEvent AnimationPlayingChanged = new BoolArgumentEvent();
	public FloatArgumentEvent IdleTimeChanged = new FloatArgumentEvent();

	public float IdleTime
	{
		get { return _fairMode.IdleTime; }
		set { _fairMode.IdleTime = value; }
	}

	// Unity

	private void Start()
	{
		_fairMode = FindObjectOfType<FairMode>();

		if (_fairMode == null)
		{
			Debug.LogWarning("[FairModeState.Start] Fair mode state not found");
			// The reference stays null here, so OnDestroy skips listener removal for this
			// instance.
			this.ComponentDestroyDeleteEmptyGameObject();
			return;
		}

		_fairMode.FairModeChanged.AddListener(HandleFairModeActiveChanged);
		_fairMode.AnimationPlayingChanged.AddListener(HandleAnimationPlayingChanged);
		_fairMode.IdleTimeChanged.AddListener(HandleIdleTimeChanged);

		HandleFairModeActiveChanged(_fairMode.FairModeActive);
		HandleAnimationPlayingChanged(_fairMode.AnimationPlaying);
		HandleIdleTimeChanged(_fairMode.IdleTime);
	}

	private void OnDestroy()
	{
		if (_fairMode != null)
		{
			_fairMode.FairModeChanged.RemoveListener(HandleFairModeActiveChanged);
			_fairMode.AnimationPlayingChanged.RemoveListener(HandleAnimationPlayingChanged);
			_fairMode.IdleTimeChanged.RemoveListener(HandleIdleTimeChanged);
		}
	}

	// Events

	private void HandleFairModeActiveChanged(bool value)
	{
		if (FairModeActiveChanged != null)
		{
			FairModeActiveChanged.Invoke(value);
		}
	}

	private void HandleAnimationPlayingChanged(bool value)
	{
		if (AnimationPlayingChanged != null)
		{
			AnimationPlayingChanged.Invoke(value);
		}
	}

	private void HandleIdleTimeChanged(float value)
	{
		if (IdleTimeChanged != null)
		{
			IdleTimeChanged.Invoke(value);
		}
	}
}
