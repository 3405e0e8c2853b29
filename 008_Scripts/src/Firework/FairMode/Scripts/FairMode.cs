/*
 * The component works through the InputIdle singleton. Start subscribes HandleInput to its idle
 * reset and registers one idle callback for the current idle time, and setting IdleTime moves that
 * callback to the new time. HandleIdle turns fair mode and the animation on when triggering is
 * allowed, and HandleInput turns both off again. Each state property raises its events only when
 * its value really changes.
 */
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUtilities.TTypes.TUnityEvents;
using UnityEngine;
using UnityEngine.Events;

// Fair mode: after IdleTime seconds without input the app plays its demo (AnimationPlaying); the next input ends it.
public class FairMode : MonoBehaviour
{
	[SerializeField] private float _idleTime = 120;

	public BoolArgumentEvent FairModeChanged = new BoolArgumentEvent();
	public BoolArgumentEvent AnimationPlayingChanged = new BoolArgumentEvent();
	public FloatArgumentEvent IdleTimeChanged = new FloatArgumentEvent();
	public UnityEvent FairModeActivated = new UnityEvent();
	public UnityEvent FairModeDeactivatated = new UnityEvent();

	private bool _fairModeActive;
	private bool _animationPlaying;
	private bool _canTrigger = true;
	private InputIdle _inputIdle;
	/// <summary>
	/// -1 means no callback is registered; otherwise this is the idle time the current callback was
	/// registered with, which Unregister must pass to remove it.
	/// </summary>
	private float _idleTimeRegistered = -1;

	public bool FairModeActive
	{
		get { return _fairModeActive; }
		private set
		{
			if (value == _fairModeActive)
			{
				return;
			}

			_fairModeActive = value;
			FairModeChanged.Invoke(value);

			if (value)
			{
				FairModeActivated.Invoke();
			}
			else
			{
				FairModeDeactivatated.Invoke();
			}
		}
	}

	public bool AnimationPlaying
	{
		get { return _animationPlaying; }
		private set
		{
			if (value == _animationPlaying)
			{
				return;
			}

			_animationPlaying = value;
			AnimationPlayingChanged.Invoke(value);
		}
	}

	public float IdleTime
	{
		get { return _idleTime; }
		set
		{
			if (value == _idleTime)
			{
				return;
			}

			_idleTime = value;
			// The callback is re-registered before the event is raised, so listeners of
			// IdleTimeChanged already find the new threshold in use.
			Register();
			IdleTimeChanged.Invoke(value);
		}
	}

	// False while the app has work to do: the demo does not start then (an already running demo goes on)
	public bool CanTrigger
	{
		get { return _canTrigger; }
		set
		{
			_canTrigger = value;

			// Turning triggering back on after the registered idle time has already passed starts
			// fair mode at once, instead of waiting for the next HandleIdle call.
			if (_canTrigger && _inputIdle != null && _idleTimeRegistered >= 0 && _inputIdle.TimeIdle >= _idleTimeRegistered)
			{
				HandleIdle(_inputIdle);
			}
		}
	}

	// Unity

	private void Start()
	{
		_inputIdle = InputIdle.Instance;

		if (_inputIdle == null)
		{
			Debug.LogWarning("[FairMode.Start] InputIdle not found");
			return;
		}

		_inputIdle._onIdleReset += HandleInput;
		Register();
	}

	private void OnDestroy()
	{
		Unregister();

		if (_inputIdle != null)
		{
			_inputIdle._onIdleReset -= HandleInput;
		}
	}

	private void Register()
	{
		if (_inputIdle == null)
		{
			return;
		}

		// The callback for the previous idle time is removed first, so changing IdleTime does not
		// leave a second callback registered.
		Unregister();
		_idleTimeRegistered = _idleTime;
		_inputIdle.RegisterCallback(_idleTimeRegistered, HandleIdle, true);
	}

	private void Unregister()
	{
		if (_inputIdle == null || _idleTimeRegistered < 0)
		{
			return;
		}

		_inputIdle.UnregisterCallback(_idleTimeRegistered, HandleIdle);
		_idleTimeRegistered = -1;
	}

	// Events

	private void HandleIdle(object sender)
	{
		if (!_canTrigger || FairModeActive)
		{
			return;
		}

		FairModeActive = true;
		AnimationPlaying = true;
	}

	private void HandleInput(object sender)
	{
		if (!FairModeActive)
		{
			return;
		}

		// The animation stops before fair mode ends, so AnimationPlayingChanged listeners run
		// before the deactivation events; HandleIdle uses the reverse order.
		AnimationPlaying = false;
		FairModeActive = false;
	}
}
