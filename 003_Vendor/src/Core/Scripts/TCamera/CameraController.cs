/*
 * Abstract Unity camera component that subclasses turn into concrete controllers by implementing
 * the position and orientation properties; it owns the attached Camera, tracks lifecycle flags and
 * runs value interpolations. Awake registers the controller with CameraManager and disables it,
 * which makes SetEnable call Initialize lazily; Initialize caches the Camera and records the
 * starting CameraState that ResetCamera returns to. The Set* methods either queue a
 * ValueInterpolation or assign the property at once, and subclasses call the protected
 * ApplyValueInterpolations, which advances each one by Time.deltaTime, removes finished ones in a
 * pass after the loop and raises the transition-finished callback. Field of view, clip planes and
 * perspective offset all reapply the off-center projection after changing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using NordaVan.TCore.TInput;
using NordaVan.TCore.TUtilities.TInterpolation;
using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TUtilities.TTypes;

using TTypes = NordaVan.TCore.TUtilities.TTypes.DelegatesBasicTypes;
using TUnityEvents = NordaVan.TCore.TUtilities.TTypes.TUnityEvents;


namespace NordaVan.TCore.TCamera
{
	/// <summary>
	/// Base for camera controllers; RequireComponent guarantees a Camera on the object, so the
	/// GetComponent&lt;Camera&gt; calls in InitializeOverride and FieldOfViewInit find one.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public abstract class CameraController : MonoBehaviour
	{
		/// <summary>
		/// Null until InitializeOverride runs, so the Camera property and everything that reads it
		/// returns or uses null before Initialize.
		/// </summary>
		protected Camera _componentCamera;
		
		/// <summary>
		/// Bit set of ComponentState flags; the default 0 means not initialized, not active and not
		/// destroyed.
		/// </summary>
		protected ComponentState _state;

		/// <summary>
		/// Pushed into the projection by ApplyPerspectiveOffsetValues; the PerspectiveOffset
		/// setters write it and reapply.
		/// </summary>
		protected Vector2 _v2PerspectiveOffset = Vector2.zero;

		// Input sensitivity
		private CameraInputSensitivity _cameraInputSensitivityProfile;

		/// <summary>
		/// SetInputSensitivityProfile picks between these two, and SetEnableOverride falls back to
		/// the mouse profile when no profile is set yet.
		/// </summary>
		[SerializeField] private CameraInputSensitivity _cameraInputSensitivityMouse;
		[SerializeField] private CameraInputSensitivity _cameraInputSensitivityTouch;

		// Current value Interpolations
		private List<ValueInterpolation> _valueInterpolations = new List<ValueInterpolation>();
		/// <summary>
		/// Interpolations marked finished or removed while the advance loop runs;
		/// ApplyValueInterpolations removes them from the active list only after the loop ends.
		/// </summary>
		private List<ValueInterpolation> _valueInterpolationsDone = new List<ValueInterpolation>();

		// Transition
		private bool _bInputInterruptsTransition = true;

		// Camera state on certain events
		protected CameraState _cameraStateInit;

		/// <summary>
		/// When true, the FieldOfView setter resets the projection matrix before writing the new
		/// FoV.
		/// </summary>
		[SerializeField] protected bool _bResetProjectionMatrixOnFoV = false;


		// Camera event register needs to be deferred until all controllers are done changing values.
		private bool _bProcessingValueInterpolations = false;

		#region --- DELEGATES ---
		public delegate void DelegateCameraInputSensitivityArgument(object sender, CameraInputSensitivity cameraInputSensitivity);
		#endregion ########
		#region --- UNITY EVENTS ---
		/// <summary>
		/// Raised with the controller and the interpolation when one is added to or removed from
		/// the active list.
		/// </summary>
		[System.Serializable] public class CameraControllerValueInterpolationAgrumentEvent :	UnityEvent<CameraController, ValueInterpolation> {};
		[System.Serializable] public class CameraControllerBoolArgumentEvent :					UnityEvent<CameraController, bool> {};

		/// <summary>
		/// Invoked with the new offset only when a PerspectiveOffset setter actually changes the
		/// value.
		/// </summary>
		public TUnityEvents.Vector2ArgumentEvent	PerspectiveOffsetChanged = new TUnityEvents.Vector2ArgumentEvent();
		#endregion ###############
		#region --- FIELDS ---
		public CameraControllerValueInterpolationAgrumentEvent	_onInterpolationAdded;
		public CameraControllerValueInterpolationAgrumentEvent	_onInterpolationRemoved;
		/// <summary>
		/// Finished is raised by ApplyValueInterpolations when the active list becomes empty;
		/// cancelled is raised by CancelTransition.
		/// </summary>
		public TTypes.DelegateNoArgument						_onTransitionFinished;
		public TTypes.DelegateNoArgument						_onTransitionCancelled;
		public DelegateCameraInputSensitivityArgument			_onCameraInputSensitivityChanged;
		public TTypes.DelegateNoArgument						_onCameraControllerDestroyed;
		/// <summary>
		/// Invoked after IsActive has been updated to the new value.
		/// </summary>
		public CameraControllerBoolArgumentEvent				_onSetEnable;
		/// <summary>
		/// RegisterInput raises false and then true; UnregisterInput raises false only.
		/// </summary>
		public CameraControllerBoolArgumentEvent				_onRegisterInput;
		public CameraControllerBoolArgumentEvent				_onRegisterInputPost;
		#endregion ##########
		#region --- ABSTRACT PROPERTIES ---
		/// <summary>
		/// Implemented by subclasses; the Set* methods below assign these directly when no usable
		/// interpolation is given.
		/// </summary>
		public abstract Vector3 Position { get; set; }
		public abstract Vector3 Target { get; set; }
		public abstract Vector3 Destination { get; set; }
		public abstract Vector3 LookAt { get; set; }
		public abstract Vector2 ViewAngles { get; set; }
		public abstract float Elevation { get; set; }
		public abstract float Azimut { get; set; }
		public abstract float Distance { get; set; }
		#endregion #################
		#region --- ABSTRACT METHODS ---
		public abstract CameraSmoothing GetCameraSmoothing();
		#endregion ##########################
		#region --- PROPERTIES ---
		public CameraInputSensitivity InputSensitivityProfile
		{
			get { return _cameraInputSensitivityProfile; }
			set
			{
				var valueOld = _cameraInputSensitivityProfile;

				// Reference comparison makes assigning the current instance a no-op; otherwise the
				// old profile's handlers are detached before the new ones are attached, so change
				// notifications only come from the current profile.
				if (!ReferenceEquals(value, _cameraInputSensitivityProfile))
				{
					UnregisterInputSensitivityProfile(valueOld);

					_cameraInputSensitivityProfile = value;
					RegisterInputSensitivityProfile(_cameraInputSensitivityProfile);

					// Subclass hook runs after the new profile is wired up and before listeners
					// are told.
					InputSensitivityProfileChanged(valueOld, _cameraInputSensitivityProfile);
					
					if (_onCameraInputSensitivityChanged != null)
					{
						_onCameraInputSensitivityChanged(this, _cameraInputSensitivityProfile);
					}
				}
			}
		}

		public CameraInputSensitivity InputSensitivityProfileMouse { get { return _cameraInputSensitivityMouse; } }
		public CameraInputSensitivity InputSensitivityProfileTouch { get { return _cameraInputSensitivityTouch; } }
		public bool InputInterruptsTransition { get { return _bInputInterruptsTransition; } set { _bInputInterruptsTransition = value; } }
		public int ValueInterpolationCount { get { return _valueInterpolations.Count; } }
		/// <summary>
		/// Returns an array copy, so callers cannot change the internal list through it.
		/// </summary>
		public ICollection<ValueInterpolation> ValueInterpolations { get { return _valueInterpolations.ToArray(); } }
		public Camera Camera { get { return _componentCamera; } }

		public float FieldOfViewInit
		{
			// Before Initialize has stored a state, the value is read from the Camera's projection
			// matrix instead.
			get { return _cameraStateInit == null ? CameraHelper.GetFieldOfViewFromProjectionMatrix(GetComponent<Camera>()) : _cameraStateInit.fieldOfView; }
		}

		public bool ResetProjectionMatrixOnFoV
		{
			get { return _bResetProjectionMatrixOnFoV; }
			set { _bResetProjectionMatrixOnFoV = value; }
		}

		public float FieldOfView
		{
			// Read from the projection matrix, not from Camera.fieldOfView.
			get { return CameraHelper.GetFieldOfViewFromProjectionMatrix(Camera); }
			set
			{
				if (ResetProjectionMatrixOnFoV)
				{
					// Unity's ResetProjectionMatrix makes the projection follow the camera's own
					// parameters again before the new FoV is written into it.
					Camera.ResetProjectionMatrix();
				}

				CameraHelper.SetFieldOfViewToProjectionMatrix(Camera, value);
				// The off-center offset is applied again after the FoV write so the projection
				// keeps it.
				ApplyPerspectiveOffsetValues();
			}
		}

		public Vector2 PerspectiveOffset
		{
			get { return _v2PerspectiveOffset; }
			set
			{
				// The comparison skips both the projection update and the change event when the
				// value is unchanged.
				if (value != PerspectiveOffset)
				{
					_v2PerspectiveOffset = value;
					ApplyPerspectiveOffsetValues();
					OnPerspectiveOffsetChanged();
				}
			}
		}

		public float PerspectiveOffsetX
		{
			get { return _v2PerspectiveOffset.x; }
			set
			{
				if (value != PerspectiveOffset.x)
				{
					// Writes the component on the field itself; a Vector2 is a struct, so writing
					// through the property would only change a copy.
					_v2PerspectiveOffset.x = value;
					ApplyPerspectiveOffsetValues();
					OnPerspectiveOffsetChanged();
				}
			}
		}

		public float PerspectiveOffsetY
		{
			get { return _v2PerspectiveOffset.y; }
			set
			{
				if (value != PerspectiveOffset.y)
				{
					_v2PerspectiveOffset.y = value;
					ApplyPerspectiveOffsetValues();
					OnPerspectiveOffsetChanged();
				}
			}
		}

		public float NearClipPlane
		{
			// Without a Camera the getter returns 0.1 and the setter does nothing.
			get { return (Camera != null) ? Camera.nearClipPlane : 0.1f; }
			set
			{
				if (Camera != null)
				{
					Camera.nearClipPlane = value;
					ApplyPerspectiveOffsetValues();
				}
			}
		}

		public float FarClipPlane
		{
			// Without a Camera the getter returns 1 and the setter does nothing.
			get { return (Camera != null) ? Camera.farClipPlane : 1f; }
			set
			{
				if (Camera != null)
				{
					Camera.farClipPlane = value;
					ApplyPerspectiveOffsetValues();
				}
			}
		}

		public bool IsActive
		{
			// Each flag is tested and set by masking its bit in _state, leaving the other flags
			// unchanged.
			get { return (_state & ComponentState.Active) != 0; }
			private set
			{
				if (value)	_state |= ComponentState.Active;
				else		_state &= ~ComponentState.Active;
			}
		}
		
		public bool IsInitialized
		{
			get { return (_state & ComponentState.Initialized) != 0; }
			private set
			{
				if (value)	_state |= ComponentState.Initialized;
				else		_state &= ~ComponentState.Initialized;
			}
		}
		
		public bool IsDestroyed
		{
			get { return (_state & ComponentState.Destroyed) != 0; }
			private set
			{
				if (value)	_state |= ComponentState.Destroyed;
				else		_state &= ~ComponentState.Destroyed;
			}
		}
		#endregion ##########
		#region --- INTERNAL STUFF ---
		/// <summary>
		/// Distinct bits, so all three can be held at once in _state.
		/// </summary>
		[System.Flags] protected enum ComponentState	{ Initialized = 0x01, Active = 0x02, Destroyed = 0x04 }
		#endregion ###############
		#region --- EVENTS ---
		
		public enum ECameraTransitionType { None = 0, CameraSmoothing = 1, InterpolationTimed = 2 }
		#endregion ##########
		#region --- DELEGATES ---

		/// <summary>
		/// Raised by the On*Changed helpers below with this controller as sender; subclasses call
		/// those helpers.
		/// </summary>
		public event TTypes.DelegateVector3Argument _onDestinationChanged;
		public event TTypes.DelegateVector3Argument _onTargetChanged;
		public event TTypes.DelegateVector3Argument _onPositionChanged;
		
		public event TTypes.DelegateFloatArgument _onAzimutChanged;
		public event TTypes.DelegateFloatArgument _onElevationChanged;
		public event TTypes.DelegateFloatArgument _onDistanceChanged;

		public event TTypes.DelegateNoArgument _onUserInput;
		#endregion ##########
		#region --- EVENT DELEGATES ---
		protected virtual void OnDestinationChanged(Vector3 arg)	{ if (_onDestinationChanged != null) _onDestinationChanged(this, arg); }
		protected virtual void OnTargetChanged(Vector3 arg)			{ if (_onTargetChanged != null) _onTargetChanged(this, arg); }
		protected virtual void OnPositionChanged(Vector3 arg)		{ if (_onPositionChanged != null) _onPositionChanged(this, arg); }

		protected virtual void OnAzimutChanged(float arg)			{ if (_onAzimutChanged != null) _onAzimutChanged(this, arg); }
		protected virtual void OnElevationChanged(float arg)		{ if (_onElevationChanged != null) _onElevationChanged(this, arg); }
		protected virtual void OnDistanceChanged(float arg)			{ if (_onDistanceChanged != null) _onDistanceChanged(this, arg); }
		protected			 void OnUserInputInvoke()				{ if (_onUserInput != null) _onUserInput(this); }
		#endregion ##################
		#region --- UNITY CALLBACKS ---
		private void Awake()
		{
			// enabled is read before SetEnable(false), which turns the component off; unless
			// Active is already set, a new controller is initialized and disabled (camera, audio
			// listener, component and game object), then still becomes main controller if it was
			// enabled in the scene and none exists yet.
			bool enabledOnAwake = enabled;
			if (!IsActive) SetEnable(false);
			CameraManager.Instance.AddCameraController(this);
			if (enabledOnAwake && CameraManager.MainCameraController == null) CameraManager.Instance.SetMainCameraController(this);
		}

		private void OnDestroy()
		{
			// Setting the flag first makes any later SetEnable(true) return early.
			IsDestroyed = true;
			if (_onCameraControllerDestroyed != null) _onCameraControllerDestroyed(this);
		}
		#endregion ####################
		#region --- CONTROLLER METHODS ---
		public void Initialize()
		{
			// Repeated calls do nothing, so InitializeOverride runs once.
			if (IsInitialized) return;

			InitializeOverride();
			IsInitialized = true;
		}

		/// <summary>
		/// Only fills fields that are still null, so a subclass can assign them earlier; the camera
		/// must be cached before GetCameraState, which reads it through the Camera property.
		/// </summary>
		protected virtual void InitializeOverride()
		{
			if (_componentCamera == null)
			{
				_componentCamera = GetComponent<Camera>();
			}

			if (_cameraStateInit == null)
			{
				_cameraStateInit = GetCameraState();
			}
		}

		public void SetEnable(bool value, bool changeAudioListener = true)
		{
			// The first call always goes through after initializing; later calls ignore enabling
			// an active or destroyed controller and disabling an inactive one, e.g.
			// SetEnable(true) after OnDestroy returns here.
			if (!IsInitialized)
			{
				Initialize();
			}
			else if ((value && (IsActive || IsDestroyed)) || (!value && !IsActive))
			{
				return;
			}

			SetEnableOverride(value, changeAudioListener);
			// Set after the override, so SetEnableOverride still sees the previous IsActive.
			IsActive = value;

			if (_onSetEnable != null) _onSetEnable.Invoke(this, value);
		}

		protected virtual void SetEnableOverride(bool value, bool changeAudioListener = true)
		{
			// Camera, optional AudioListener, this component and the whole game object are
			// switched together.
			Camera.enabled = value;

			if (changeAudioListener)
			{
				var audioListener = GetComponent<AudioListener>();
				if (audioListener != null)
				{
					audioListener.enabled = value;
				}
			}

			enabled = value;

			if (gameObject != null)
			{
				gameObject.SetActive(value);
			}

			// Goes through the property setter, so the mouse profile's change handlers are
			// attached.
			if (InputSensitivityProfile == null)
			{
				InputSensitivityProfile = InputSensitivityProfileMouse;
			}
		}
		#endregion ###########################
		#region --- VALUE INTERPOLATIONS ---
		/// <summary>
		/// Outside the advance loop the lists are emptied at once without removal events; during
		/// the loop every active interpolation is marked done instead, so the pass after the loop
		/// removes each and raises its removal event.
		/// </summary>
		public void ClearValueInterpolations()
		{
			if(!_bProcessingValueInterpolations)
			{
				_valueInterpolations.Clear();
				_valueInterpolationsDone.Clear();
			}
			else
			{
				_valueInterpolationsDone.Clear();
				foreach (var vi in _valueInterpolations)
				{
					_valueInterpolationsDone.Add(vi);
				}
			}
		}
		
		protected void ApplyValueInterpolations()
		{
			// Marks left from earlier calls are dropped so only this pass's results are removed.
			_valueInterpolationsDone.Clear();
			// Taken before advancing so the finished callback fires only on the call where the
			// last interpolation ends, not on later calls with an already empty list.
			var transitioning = ValueInterpolationCount > 0;
				
			_bProcessingValueInterpolations = true;
			// Iterates a snapshot, so interpolations added or removed from handlers during Advance
			// do not break the enumeration.
			foreach (var vi in _valueInterpolations.ToArray())
			{
				vi.Advance(Time.deltaTime);
			}
			_bProcessingValueInterpolations = false;

			foreach (var vi in _valueInterpolationsDone)
			{				
				// Remove returns false for an entry already removed or listed twice, e.g. marked
				// both by its done event and by RemoveValueInterpolation, so the removal event
				// fires once per interpolation.
				var removed = _valueInterpolations.Remove(vi);

				if(removed)
				{
					if (_onInterpolationRemoved != null) _onInterpolationRemoved.Invoke(this, vi);
				}
			}

			if (ValueInterpolationCount <= 0 && transitioning)
			{
				// Restores the default so OnUserInput can cancel the next transition.
				InputInterruptsTransition = true;
				if (_onTransitionFinished != null) _onTransitionFinished(this);
			}
		}
		
		/// <summary>
		/// Keeps at most one interpolation per modified value: a matching one is replaced (removed
		/// without a removal event), or, when replaceExisting is false, the new one is dropped.
		/// </summary>
		public void AddValueInterpolation(ValueInterpolation valueInterpolation, bool replaceExisting = true)
		{
			ValueInterpolation viExisting = null;
			foreach (var vi in _valueInterpolations)
			{
				if(vi.ModifiesSameValue(valueInterpolation))
				{
					viExisting = vi;
					break;
				}
			}
			
			if (viExisting != null)
			{
				if (replaceExisting)
				{
					_valueInterpolations.Remove(viExisting);
				}
				else
				{
					return;
				}
			}

			if (!_valueInterpolations.Contains(valueInterpolation))
			{
				// Unsubscribing first keeps a single handler on an instance that was added before.
				valueInterpolation._onTransitionDone -= HandleValueInterpolationDone;
				valueInterpolation._onTransitionDone += HandleValueInterpolationDone;
				_valueInterpolations.Add(valueInterpolation);

				if (_onInterpolationAdded != null)
				{
					_onInterpolationAdded.Invoke(this, valueInterpolation);
				}
			}
		}

		public void RemoveValueInterpolation(ValueInterpolation valueInterpolation)
		{
			// During the advance loop removal is deferred to the pass after it in
			// ApplyValueInterpolations.
			if (_bProcessingValueInterpolations)
			{
				_valueInterpolationsDone.Add(valueInterpolation);
			}
			else
			{
				var res = _valueInterpolations.Remove(valueInterpolation);
				if (res && _onInterpolationRemoved != null)
				{
					_onInterpolationRemoved.Invoke(this, valueInterpolation);
				}
			}
		}

		public void RemoveValueInterpolations(string id)
		{
			// Ignored entirely while the advance loop runs; the given id is prefixed the same way
			// as stored IDs before matching.
			if (!_bProcessingValueInterpolations)
			{
				id = GetInterpolationID(id);
				var vis = _valueInterpolations.FindAll(x => x != null && x.ID == id);
				foreach (var vi in vis)
				{
					RemoveValueInterpolation(vi);
				}
			}
		}

		public ValueInterpolation GetValueInterpolation(string id)
		{
			id = GetInterpolationID(id);
			// Returns the first match or null.
			return _valueInterpolations.Find(x => x != null && x.ID == id);
		}

		public IEnumerable<ValueInterpolation> GetValueInterpolations(string id)
		{
			id = GetInterpolationID(id);
			return _valueInterpolations.FindAll(x => x != null && x.ID == id);
		}

		private void HandleValueInterpolationDone(object sender)
		{
			var vi = sender as ValueInterpolation;
			if (sender != null)
			{
				// Only marks it done; ApplyValueInterpolations removes it after its loop.
				_valueInterpolationsDone.Add(vi);
			}
		}
		
		protected string GetInterpolationID(string id)
		{
			// Scopes IDs to this controller instance, e.g. hash code 1234 and id "zoom" give
			// "1234.zoom".
			return GetHashCode() + "." + id;
		}
		#endregion ##############################
		#region --- INPUT ---
		public void UpdateInitialState()
		{
			// Captures the current settings as the state ResetCamera returns to.
			_cameraStateInit = GetCameraState();
		}

		public virtual void ResetCamera()
		{
			// Cancelled first so running interpolations stop writing over the restored values.
			CancelTransition();
			SetCameraState(_cameraStateInit, null);
		}

		public virtual void RegisterInput()
		{
			// Listeners see an unregister before each register.
			UnregisterInput();
			if (_onRegisterInput != null) _onRegisterInput.Invoke(this, true);
		}

		public virtual void UnregisterInput()
		{
			if (_onRegisterInput != null)	_onRegisterInput.Invoke(this, false);
		}

		public virtual void RegisterInputPost()
		{
			if (_onRegisterInputPost != null) _onRegisterInputPost.Invoke(this, true);
		}

		public virtual void UnregisterInputPost()
		{
			if (_onRegisterInputPost != null) _onRegisterInputPost.Invoke(this, false);
		}

		public virtual void OnUserInput()
		{
			// User input cancels running transitions only when InputInterruptsTransition is true;
			// listeners are notified either way.
			if (_bInputInterruptsTransition)
			{
				CancelTransition();
			}

			OnUserInputInvoke();
		}
		#endregion #########
		#region --- POSITIONING AND ORIENTATION ---

		public virtual void SetPosition(Vector3 value, ValueInterpolation interpolation)
		{
			// The interpolation is used only if it exists, is valid and accepts the target value;
			// otherwise the property is assigned at once. The other Set* methods follow the same
			// rule.
			if (interpolation != null && interpolation.IsValid && interpolation.SetTargetValue(value))
			{
				AddValueInterpolation(interpolation);
			}
			else
			{
				Position = value;
			}
		}

		public virtual void SetTarget(Vector3 value, ValueInterpolation interpolation)
		{
			if (interpolation != null && interpolation.IsValid && interpolation.SetTargetValue(value))
			{
				AddValueInterpolation(interpolation);
			}
			else
			{
				Target = value;
			}
		}

		public virtual void SetDestination(Vector3 value, ValueInterpolation interpolation)
		{
			if (interpolation != null && interpolation.IsValid && interpolation.SetTargetValue(value))
			{
				AddValueInterpolation(interpolation);
			}
			else
			{
				Destination = value;
			}
		}

		public virtual void SetLookAt(Vector3 value, ValueInterpolation interpolation)
		{
			if (interpolation != null && interpolation.IsValid && interpolation.SetTargetValue(value))
			{
				AddValueInterpolation(interpolation);
			}
			else
			{
				LookAt = value;
			}
		}

		public virtual void SetViewAngles(Vector2 value, ValueInterpolation interpolation)
		{
			if (interpolation != null && interpolation.IsValid && interpolation.SetTargetValue(value))
			{
				AddValueInterpolation(interpolation);
			}
			else
			{
				ViewAngles = value;
			}
		}

		public virtual void SetElevation(float value, ValueInterpolation interpolation)
		{
			if (interpolation != null && interpolation.IsValid && interpolation.SetTargetValue(value))
			{
				AddValueInterpolation(interpolation);
			}
			else
			{
				Elevation = value;
			}
		}

		public virtual void SetAzimut(float value, ValueInterpolation interpolation)
		{
			// Both the current and the requested azimuth are normalized with ModAngle before any
			// interpolation starts; the current value is written back even on the interpolated
			// path.
			Azimut = MathHelper.ModAngle(Azimut);
			value = MathHelper.ModAngle(value);
			
			if (interpolation != null && interpolation.IsValid && interpolation.SetTargetValue(value))
			{
				AddValueInterpolation(interpolation);
			}
			else
			{
				Azimut = value;
			}
		}

		public virtual void SetDistance(float value, ValueInterpolation interpolation)
		{
			if (interpolation != null && interpolation.IsValid && interpolation.SetTargetValue(value))
			{
				AddValueInterpolation(interpolation);
			}
			else
			{
				Distance = value;
			}
		}
		
		public virtual void SetViewDirectionFollow(bool followCameraForwardMovement)
		{
			
		}


		public virtual Vector3 GetCameraPosition(bool fromTransition)
		{
			// The base ignores fromTransition and returns the current property value, as do the
			// other Get* methods here.
			return Position;
		}

		public virtual Vector3 GetTargetPosition(bool fromTransition = false)
		{
			return Target;
		}

		public virtual Vector3 GetLookAt(bool fromTransition)
		{
			return LookAt;
		}

		public virtual Vector2 GetViewAngles(bool fromTransition)
		{
			return ViewAngles;
		}

		public virtual float GetDistance(bool fromTransition = false)
		{
			return Distance;
		}
		#endregion ########################
		#region --- INTERRUPTION ---
		public virtual void CancelTransition(bool notify = true)
		{
			// Returns before anything else when nothing is running, so no cancelled callback fires
			// while idle.
			if(ValueInterpolationCount == 0)
			{
				return;
			}
			
			ClearValueInterpolations();

			if (notify && _onTransitionCancelled != null)
			{
				_onTransitionCancelled(this);
			}
		}
		#endregion ###############

		#region --- CAMERA STATE ---
		public virtual CameraState GetCameraState(bool fromTransition = false)
		{
			// fromTransition is ignored here; the name and position fields of CameraState are left
			// unset, and the FoV is read from the projection matrix.
			var cameraState = new CameraState
			{
				backgroundColor		= Camera.backgroundColor,
				clearFlags			= Camera.clearFlags,
				cullingMask			= Camera.cullingMask,
				depth				= Camera.depth,
				farClipPlane		= Camera.farClipPlane,
				fieldOfView			= CameraHelper.GetFoV(Camera.projectionMatrix),
				hdr					= Camera.allowHDR,
				nearClipPlane		= Camera.nearClipPlane,
				orthographic		= Camera.orthographic,
				rect				= Camera.rect,
				renderingPath		= Camera.renderingPath,
				useOcclusionCulling = Camera.useOcclusionCulling,
				_v2PerspectiveOffset = PerspectiveOffset
			};

			return cameraState;
		}

		public virtual void SetCameraState(CameraState cs, NullInterpolation interpolation)
		{
			// A null state is ignored; plain settings are copied at once, while FoV and
			// perspective offset may be interpolated and are assigned directly when the helper
			// returns false.
			if (cs == null) return;

			Camera.backgroundColor			= cs.backgroundColor;
			Camera.clearFlags				= cs.clearFlags;
			Camera.cullingMask				= cs.cullingMask;
			Camera.depth					= cs.depth;
			Camera.farClipPlane				= cs.farClipPlane;
			Camera.allowHDR					= cs.hdr;
			Camera.nearClipPlane			= cs.nearClipPlane;
			Camera.orthographic				= cs.orthographic;
			Camera.rect						= cs.rect;
			Camera.renderingPath			= cs.renderingPath;
			Camera.useOcclusionCulling		= cs.useOcclusionCulling;
			
			if (CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, nameof(FieldOfView), typeof(float), FieldOfView, cs.fieldOfView, InterpolationInterpolator.InterpolationValueType.Default) == false)
			{
				FieldOfView = cs.fieldOfView;
			}

			if (CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, nameof(PerspectiveOffset), typeof(Vector2), PerspectiveOffset, cs._v2PerspectiveOffset, InterpolationInterpolator.InterpolationValueType.Default) == false)
			{
				PerspectiveOffset = cs._v2PerspectiveOffset;
			}
		}

		#endregion ##################
		#region --- INPUT SENSITIVITY ---
		protected virtual void InputSensitivityProfileChanged(CameraInputSensitivity profileOld, CameraInputSensitivity profileNew){}

		/// <summary>
		/// Sources other than mouse and touch leave the current profile unchanged.
		/// </summary>
		protected void SetInputSensitivityProfile(EPointerSource source)
		{
			switch (source)
			{
				case EPointerSource.PointerSourceMouse:
					InputSensitivityProfile = _cameraInputSensitivityMouse;
					break;
				case EPointerSource.PointerSourceTouch:
					InputSensitivityProfile = _cameraInputSensitivityTouch;
					break;
			}
		}

		private void RegisterInputSensitivityProfile(CameraInputSensitivity profile)
		{
			if (profile == null) return;

			// Detaching first prevents the handler from being attached twice to the same profile.
			UnregisterInputSensitivityProfile(profile);

			profile.PanXModifyChanged		+= HandleInputSensitivityChanged;
			profile.PanYModifyChanged		+= HandleInputSensitivityChanged;
			profile.RotateXModifyChanged	+= HandleInputSensitivityChanged;
			profile.RotateYModifyChanged	+= HandleInputSensitivityChanged;
			profile.ZoomModifyChanged		+= HandleInputSensitivityChanged;
		}

		private void UnregisterInputSensitivityProfile(CameraInputSensitivity profile)
		{
			if (profile == null) return;
			
			profile.PanXModifyChanged		-= HandleInputSensitivityChanged;
			profile.PanYModifyChanged		-= HandleInputSensitivityChanged;
			profile.RotateXModifyChanged	-= HandleInputSensitivityChanged;
			profile.RotateYModifyChanged	-= HandleInputSensitivityChanged;
			profile.ZoomModifyChanged		-= HandleInputSensitivityChanged;
		}

		private void HandleInputSensitivityChanged(float value)
		{
			if (_onCameraInputSensitivityChanged != null)
			{
				// The changed value is ignored; listeners receive the whole current profile.
				_onCameraInputSensitivityChanged(this, InputSensitivityProfile);
			}
		}
		#endregion ##########################


		/// <summary>
		/// Called after FoV, clip plane and offset changes to apply the offset to the camera
		/// projection.
		/// </summary>
		public void ApplyPerspectiveOffsetValues()
		{
			CameraHelper.PerspectiveOffCenter(Camera, _v2PerspectiveOffset);
		}

		private void OnPerspectiveOffsetChanged()
		{
			if(PerspectiveOffsetChanged != null)
			{
				PerspectiveOffsetChanged.Invoke(_v2PerspectiveOffset);
			}
		}
	}
}
