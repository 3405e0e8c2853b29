using System.Collections;
using NordaVan.TCore.TCamera.TCameraOrbit;
using static NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;
using UnityEngine;

/// <summary>
/// Pairs a screen or world target for the hand pointer with an optional camera preset applied
/// before the hand heads there.
/// </summary>
[System.Serializable]
public struct FairItem
{
	[SerializeField]
	private Transform _transformHand;

	[SerializeField]
	private SetOrbitPresetByScreenRatio _orbitPresetSet;

	public Transform TransformHand => _transformHand;

	public SetOrbitPresetByScreenRatio OrbitPresetSet => _orbitPresetSet;
}
/// <summary>
/// Runs a hands-free demo. The camera first moves to a preset. Then a hand pointer loops over the
/// positions, gliding to each target, tilting into a click, holding the click pose, and pausing.
/// PlayAnimation stops whatever runs, unhooks camera events and hides the hand; when true, it
/// restarts from CameraPositioning. _coroutineQueue holds the outer sequence and
/// _coroutineQueueItem its current step, so both can be stopped.
/// </summary>
public class AnimationFairMode : MonoBehaviour
{
	[SerializeField]
	private FairItem[] _positions;

	[SerializeField]
	private Transform _handParent;

	[SerializeField]
	private GameObject _handNormal;

	[SerializeField]
	private GameObject _handClick;

	[SerializeField]
	private AnimationCurve _curve;

	[SerializeField]
	private Camera _camera;

	[SerializeField]
	private float _timeHoldClick = 3f;

	[SerializeField]
	private SetOrbitPresetByScreenRatio _setOrbitPresetByScreenRatio;

	private Coroutine _coroutineQueue;

	private Coroutine _coroutineQueueItem;

	private bool? _playAnimation = null;

	public bool PlayAnimation
	{
		set
		{
			// _playAnimation starts null, so the first assignment always takes effect, even false.
			if (!_playAnimation.HasValue || _playAnimation.Value != value)
			{
				_playAnimation = value;
				if (_coroutineQueue != null)
				{
					StopCoroutine(_coroutineQueue);
					_coroutineQueue = null;
					// HandleTransitionCancelled only unhooks the camera events here; the coroutine
					// was already stopped above.
					HandleTransitionCancelled(this);
				}
				if (_coroutineQueueItem != null)
				{
					StopCoroutine(_coroutineQueueItem);
					_coroutineQueueItem = null;
				}
				_handParent.gameObject.SetActive(false);
				if (_playAnimation.Value)
				{
					_coroutineQueue = StartCoroutine(CameraPositioning());
				}
			}
		}
	}

	private IEnumerator CameraPositioning()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		// After deferring two frames, it either asks the preset to transition and waits for the
		// camera's finished or cancelled event, or goes straight to the hand animation.
		CameraOrbit cameraOrbit = _camera.GetComponent<CameraOrbit>();
		if (_setOrbitPresetByScreenRatio != null)
		{
			cameraOrbit._onTransitionFinished += HandleTransitionFinished;
			cameraOrbit._onTransitionCancelled += HandleTransitionCancelled;
			_setOrbitPresetByScreenRatio.Set(false);
		}
		else
		{
			HandleTransitionFinished(cameraOrbit);
		}
	}

	private void HandleTransitionFinished(object sender)
	{
		// Unhooks both events first, so later camera transitions cannot reach this handler and
		// start another Animate.
		HandleTransitionCancelled(sender);
		_coroutineQueue = StartCoroutine(Animate());
	}

	private void HandleTransitionCancelled(object sender)
	{
		CameraOrbit cameraOrbit = _camera.GetComponent<CameraOrbit>();
		cameraOrbit._onTransitionFinished -= HandleTransitionFinished;
		cameraOrbit._onTransitionCancelled -= HandleTransitionCancelled;
	}

	private IEnumerator Animate()
	{
		if (_camera == null)
		{
			_coroutineQueue = null;
			yield break;
		}
		_handParent.gameObject.SetActive(true);
		_handNormal.SetActive(true);
		_handClick.SetActive(false);
		int index = 0;
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		while (true)
		{
			// The item's preset is applied before the hand starts moving toward its target.
			SetOrbitPresetByScreenRatio orbitPresetSet = _positions[index].OrbitPresetSet;
			if (orbitPresetSet != null)
			{
				orbitPresetSet.Set(true);
			}
			// Starts from the hand's current position as a Vector2, so the movement ignores z.
			_coroutineQueueItem = StartCoroutine(MoveToTarget(_handParent.transform.position, _positions[index].TransformHand));
			yield return _coroutineQueueItem;
			yield return new WaitForSeconds(1.5f);
			_coroutineQueueItem = StartCoroutine(ClickTarget());
			yield return _coroutineQueueItem;
			yield return new WaitForSeconds(1.5f);
			// Wraps around the positions. For example, with 3 items the order is 0, 1, 2, 0, and
			// so on.
			index = (index + 1) % _positions.Length;
		}
	}

	/// <summary>
	/// Elapsed seconds are fed to _curve, and the loop ends only when the curve value reaches 1.
	/// World targets are projected to screen each frame, so the hand follows a moving target or
	/// camera; RectTransform targets are used as-is.
	/// </summary>
	private IEnumerator MoveToTarget(Vector2 startPosition, Transform target)
	{
		float deltaTime = 0f;
		float t = 0f;
		bool transformWorldToUI = !(target is RectTransform);
		while (t < 1f)
		{
			deltaTime += Time.deltaTime;
			t = _curve.Evaluate(deltaTime);
			Vector2 targetPosition = (transformWorldToUI ? _camera.WorldToScreenPoint(target.position) : target.position);
			_handParent.position = Vector2.Lerp(startPosition, targetPosition, t);
			yield return null;
		}
		// Snaps to the exact final position in case the last curve value overshot 1.
		_handParent.position = (transformWorldToUI ? _camera.WorldToScreenPoint(target.position) : target.position);
		yield return null;
		_coroutineQueueItem = null;
	}

	/// <summary>
	/// Tilts the hand about X from 0 to 20 degrees over 0.3 s (scaler 1 / 0.3). It shows the click
	/// pose for _timeHoldClick seconds, then tilts back to 0. Y and z angles are kept, and Lerp
	/// clamps, so an overshooting last frame still lands on 20 or 0.
	/// </summary>
	private IEnumerator ClickTarget()
	{
		float maxTime = 0.3f;
		float lerpTimeScaler = 1f / maxTime;
		float deltaTime = 0f;
		Vector3 rotation = _handParent.localRotation.eulerAngles;
		while (deltaTime < maxTime)
		{
			deltaTime += Time.deltaTime;
			Quaternion localRotation = Quaternion.Euler(Mathf.Lerp(0f, 20f, deltaTime * lerpTimeScaler), rotation.y, rotation.z);
			_handParent.localRotation = localRotation;
			yield return null;
		}
		_handNormal.SetActive(false);
		_handClick.SetActive(true);
		yield return new WaitForSeconds(_timeHoldClick);
		_handNormal.SetActive(true);
		_handClick.SetActive(false);
		yield return null;
		deltaTime = 0f;
		while (deltaTime < maxTime)
		{
			deltaTime += Time.deltaTime;
			Quaternion localRotation = Quaternion.Euler(Mathf.Lerp(20f, 0f, deltaTime * lerpTimeScaler), rotation.y, rotation.z);
			_handParent.localRotation = localRotation;
			yield return null;
		}
		_coroutineQueueItem = null;
	}
}
