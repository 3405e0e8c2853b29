/*
 * Drives a camera that rides on a NavMeshAgent: yaw is written to the agent's transform and pitch
 * to this transform's local rotation, while Position reads this transform and is set by warping
 * the agent. Each Update ends an auto-walk whose destination is reached, runs queued value
 * interpolations, then smooths the current azimuth and elevation toward target angles written by
 * pointer drags, keyboard axes and the angle setters. Setting Destination starts an auto-walk with
 * the look-at walk flags and auto-center smoothing, and user input or CancelTransition stops it.
 * CameraStateCameraNavMeshAgent snapshots angles, limits, distance and agent speed so
 * SetCameraState can restore them, either all at once or by walking first and rotating afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.AI;
using NordaVan.TCore.TInput;
using NordaVan.TCore.TUI;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TInterpolation;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCore.TCamera.TCameraNavMeshAgent
{
	/// <summary>
	/// CameraState for NavMeshAgentController.
	/// </summary>
	[Serializable]
	public class CameraStateCameraNavMeshAgent : CameraState
	{
		/// <summary>
		/// Rotation around Up axis
		/// </summary>
		public float _fRotationAzimut;
		/// <summary>
		/// Rotation around sideway axis
		/// </summary>
		public float _fRotationElevation;
		public float _fRotationElevationMin;
		public float _fRotationElevationMax;
		public float _fDistance;
		public NavMeshAgentController.ENavMeshAgentControllerWalkFlag _walkFlags;
		public float _fNavMeshAgenSpeed;
		public float _fNavMeshAgenAccelration;

		/// <summary>
		/// Defaults of 1 keep speed, acceleration and distance usable for a state that is built
		/// without copying another.
		/// </summary>
		public CameraStateCameraNavMeshAgent()
		{
			_fNavMeshAgenSpeed = 1f;
			_fNavMeshAgenAccelration = 1f;
			_fDistance = 1f;
		}

		/// <summary>
		/// The specific fields are copied only when cs is itself a CameraStateCameraNavMeshAgent;
		/// otherwise they stay at zero, not at the 1f defaults of the parameterless constructor,
		/// because this overload does not chain to it.
		/// </summary>
		public CameraStateCameraNavMeshAgent(CameraState cs) : base(cs)
		{
			CameraStateCameraNavMeshAgent navMeshAgentCamera = cs as CameraStateCameraNavMeshAgent;

			if (navMeshAgentCamera != null)
			{
				_fRotationAzimut = navMeshAgentCamera._fRotationAzimut;
				_fRotationElevation = navMeshAgentCamera._fRotationElevation;
				_fRotationElevationMin = navMeshAgentCamera._fRotationElevationMin;
				_fRotationElevationMax = navMeshAgentCamera._fRotationElevationMax;
				_fDistance = navMeshAgentCamera._fDistance;
				_walkFlags = navMeshAgentCamera._walkFlags;
				_fNavMeshAgenSpeed = navMeshAgentCamera._fNavMeshAgenSpeed;
				_fNavMeshAgenAccelration = navMeshAgentCamera._fNavMeshAgenAccelration;
			}
		}
	}

	/// <summary>
	/// Walks and rotates the following a target by using a NavMeshAgent.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class NavMeshAgentController : CameraController
	{
		public NavMeshAgent _navMeshAgent;
		public ENavMeshAgentControllerSetStateMode _navMeshAgentControllerSetStateMode;
		public EPointerID _epidMouseRotate = EPointerID.PointerID0;
		public EPointerID _epidMousePan = EPointerID.PointerID1;
		/// <summary>
		/// LookAtCenterAzimut makes the azimuth target follow the agent's own heading;
		/// LookAtCenterElevation forces the elevation target to zero. Destination sets both; the
		/// angle setters and rotate drags clear them.
		/// </summary>
		private ENavMeshAgentControllerWalkFlag _walkFlags = ENavMeshAgentControllerWalkFlag.None;
		/// <summary>
		/// Holds the live angles, elevation limits and distance read by Update and by every angle
		/// property.
		/// </summary>
		private CameraStateCameraNavMeshAgent _cameraStateCurrentPartial;
		public CameraSmoothing _cameraSmoothingInput;
		public CameraSmoothing _cameraSmoothingAutoCenter;
		/// <summary>
		/// Stays null until CameraSmoothing is first read, which then falls back to the input
		/// smoothing.
		/// </summary>
		private CameraSmoothing _cameraSmoothingCurrent;
		/// <summary>
		/// Target angles; ManualManipulation moves the current angles toward these every frame.
		/// </summary>
		private float _fRotateAzimutInput;
		private float _fRotateElevationInput;
		private float _fRotateAzimutVelocity;
		private float _fRotateElevationVelocity;
		private bool _bEnableDrag;
		/// <summary>
		/// Determines if destination was set during the current physics frame.
		/// </summary>
		private int _iSetDestinationCallFrame = -1;

		private ENavMeshAgentControllerWalkFlag WalkFlags
		{
			get
			{
				return _walkFlags;
			}
			set
			{	
				_walkFlags = value;
				// The agent turns itself along its path only while LookAtCenterAzimut is set;
				// otherwise only Update writes the agent's yaw.
				Agent.updateRotation = (_walkFlags & ENavMeshAgentControllerWalkFlag.LookAtCenterAzimut) != 0;
			}
		}

		/// <summary>
		/// True when any of the given bits is set, not all of them: passing LookAtCenterAzimut |
		/// LookAtCenterElevation is true with only one set.
		/// </summary>
		public bool HasWalkFlags(ENavMeshAgentControllerWalkFlag flags)
		{
			return (WalkFlags & flags) != 0;
		}

		public void AddFlags(ENavMeshAgentControllerWalkFlag flags)
		{
			// Goes through the WalkFlags setter so Agent.updateRotation stays in step with the
			// flags.
			WalkFlags |= flags;
		}

		public void RemoveFlags(ENavMeshAgentControllerWalkFlag flags)
		{
			WalkFlags &= ~flags;
		}

		/// <summary>
		/// The camera smoothing used to update angles, this is controlled by the controller.
		/// Either regular smoothing by input or special case for auto center.
		/// </summary>
		public CameraSmoothing CameraSmoothing
		{
			get
			{
				if (_cameraSmoothingCurrent == null)
				{
					_cameraSmoothingCurrent = _cameraSmoothingInput;
				}

				return _cameraSmoothingCurrent;
			}
			set
			{
				_cameraSmoothingCurrent = value;
			}
		}

		public NavMeshAgent Agent
		{
			get
			{
				return _navMeshAgent;
			}
		}

		public bool AgentDestinationReached
		{
			get
			{
				// AgentIsAtDestination does not check for a path; requiring hasPath limits the
				// reached case to a walk that has an active path.
				return Agent.hasPath && AgentIsAtDestination;
			}
		}

		public bool AgentIsGoingToDestination
		{
			get
			{
				return Agent.hasPath && Agent.remainingDistance > Agent.stoppingDistance;
			}
		}

		public bool AgentIsAtDestination
		{
			get
			{
				return Agent.remainingDistance <= Agent.stoppingDistance;
			}
		}

		public bool AgentHasNavMesh
		{
			get
			{
				return Agent.isOnNavMesh;
			}
		}

		protected override void InitializeOverride()
		{
            // Created before the base call so that any overridden property the base initialization
            // touches already finds the partial state.
            _cameraStateCurrentPartial = new CameraStateCameraNavMeshAgent();

            base.InitializeOverride();

			// Limits of -89 and 89 keep the pitch short of straight up or down, where the
			// flattened forward vector in MoveNavMeshAgentAxis would vanish.
			_cameraStateCurrentPartial._fRotationElevationMin = -89f;
			_cameraStateCurrentPartial._fRotationElevationMax = 89f;

			// Starting angles come from the current transforms; these setters also sync the target
			// angles and clear the look-at flags.
			Azimut = Agent.transform.rotation.eulerAngles.y;
			Elevation = transform.localRotation.eulerAngles.x;

			UpdateInitialState(); // Zoom limits need to be applied.
			ResetCamera();
		}

		private void Update()
		{
			if (_iSetDestinationCallFrame == Time.frameCount)
			{
				return;
			}

			// On arrival the agent is stopped, its path reset and the flags cleared, and
			// transition listeners are notified.
			if (AgentDestinationReached)
			{
				StopAutoWalk();
				if (_onTransitionFinished != null)
				{
					_onTransitionFinished(this);
				}
			}

			// Interpolations run before smoothing, so the angles they set this frame are smoothed
			// and applied in the same Update.
			ApplyValueInterpolations();

			ManualManipulation();

			// Only the yaw of the agent is replaced, and its x and z euler angles are kept.
			// ManualManipulation has already read the agent's yaw as the target when
			// LookAtCenterAzimut is set, so the agent's own turning feeds back through smoothing.
			Vector3 angles = Agent.transform.rotation.eulerAngles;
			angles.y = _cameraStateCurrentPartial._fRotationAzimut;
			Agent.transform.rotation = Quaternion.Euler(angles);

			// Clamps the elevation into its limits: with -89 and 89, 120 becomes 89 and -95
			// becomes -89.
			_cameraStateCurrentPartial._fRotationElevation =
				Mathf.Min(
					_cameraStateCurrentPartial._fRotationElevationMax, 
					Mathf.Max(_cameraStateCurrentPartial._fRotationElevationMin, _cameraStateCurrentPartial._fRotationElevation)
				);
			transform.localRotation = Quaternion.Euler(_cameraStateCurrentPartial._fRotationElevation, 0, 0);
		}

		/// <summary>
		/// Rotates towards target.
		/// </summary>
		private void ManualManipulation()
		{
			if (HasWalkFlags(ENavMeshAgentControllerWalkFlag.LookAtCenterAzimut))
			{
				_fRotateAzimutInput = Agent.transform.rotation.eulerAngles.y;
			}
			// Azimuth always uses the input smoothing, while elevation below uses CameraSmoothing,
			// which Destination switches to the auto-center smoothing.
			_cameraStateCurrentPartial._fRotationAzimut = _cameraSmoothingInput.SmoothDampAngle(_cameraStateCurrentPartial._fRotationAzimut, _fRotateAzimutInput, ref _fRotateAzimutVelocity);

			if (HasWalkFlags(ENavMeshAgentControllerWalkFlag.LookAtCenterElevation))
			{
				// A zero target levels the view while walking.
				_fRotateElevationInput = 0;
			}
			_cameraStateCurrentPartial._fRotationElevation = CameraSmoothing.SmoothDampAngleDefault(_cameraStateCurrentPartial._fRotationElevation, _fRotateElevationInput, ref _fRotateElevationVelocity);
		}

		public void HandlePointerUp(object source, PointerUpEventArgs e)
		{
			// IDs is a pointer-ID mask; dragging is turned off only when no pointer IDs remain in
			// it.
			if (e.IDs == 0)
			{
				_bEnableDrag = false;
			}
		}

		public void HandlePointerDown(object source, PointerDownEventArgs e)
		{
			// Only a press with exactly one pointer decides whether dragging is allowed, so a
			// gesture that starts over a blockable UI element stays blocked when more pointers are
			// added.
			if (InputHelper.PointerIDsCount(e.IDs) == 1)
			{
				_bEnableDrag = !(SingletonCSharp<UIRaycaster>.Instance.PointerOverBlockable(e.PositionPointer));
			}

			SetInputSensitivityProfile(e.Source);
		}

		public void HandlePointerDrag(object source, PointerDragEventArgs e)
		{
			if (!_bEnableDrag)
			{
				return;
			}

			SetInputSensitivityProfile(e.Source);
			CameraInputSensitivity profile = InputSensitivityProfile;

			// Without a sensitivity profile no drag is applied.
			if (profile == null)
			{
				return;
			}

			// Rotate case: the screen-relative delta is scaled by the profile; with a normalized x
			// delta of 0.1 and RotateXResult 180, the azimuth target rises by 18.
			if
			(
				(e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(e.IDs, _epidMouseRotate)) ||
				(e.Source == EPointerSource.PointerSourceTouch && Input.touchCount == 1)
			)
			{
				if (_bEnableDrag)
				{
					OnUserInput();
					Vector2 v2NormalizedDelta = InputHelper.PixelToScreenSizeRelative(e.Delta);
					_fRotateAzimutInput += v2NormalizedDelta.x * profile.RotateXResult;
					_fRotateElevationInput += -v2NormalizedDelta.y * profile.RotateYResult;
					// Only the elevation target is clamped; the azimuth target may grow without
					// bound.
					_fRotateElevationInput = Mathf.Clamp(_fRotateElevationInput, _cameraStateCurrentPartial._fRotationElevationMin, _cameraStateCurrentPartial._fRotationElevationMax);
					// Clearing the flags stops ManualManipulation from overwriting the targets
					// just written.
					RemoveFlags(ENavMeshAgentControllerWalkFlag.LookAtCenterAzimut | ENavMeshAgentControllerWalkFlag.LookAtCenterElevation); // Recall input smoothing.
				}
			}

			// Pan case: vertical delta moves forward and horizontal delta moves right; a mouse
			// drag holding both configured IDs rotates and pans in the same event.
			if
			(
				(e.Source == EPointerSource.PointerSourceMouse && InputHelper.PointerIDsContainID(e.IDs, _epidMousePan)) ||
				(e.Source == EPointerSource.PointerSourceTouch && Input.touchCount == 2)
			)
			{
				// Pivot along camera direction projected on horizontal plane.
				if (_bEnableDrag)
				{
					OnUserInput();
					Vector2 v2NormalizedDelta = InputHelper.PixelToScreenSizeRelative(e.Delta);
					MoveNavMeshAgentAxis(v2NormalizedDelta.y * profile.PanXResult, v2NormalizedDelta.x * profile.PanYResult);
				}
			}
		}

		/// <summary>
		/// Keyboard axes use the absolute pan sensitivity, so a negative profile value does not
		/// invert the keys, scaled by 0.01 per event.
		/// </summary>
		private void HandleAxis(object sender, AxisEventArgs e)
		{
			if (e.SAxisName == "Vertical")
			{
				// Pivot along camera direction projected on horizontal plane.
				MoveNavMeshAgentAxis(e.FValue * Mathf.Abs(InputSensitivityProfile.PanXResult) * 0.01f, 0);
			}

			if (e.SAxisName == "Horizontal")
			{
				// Pivot along camera direction projected on horizontal plane.
				MoveNavMeshAgentAxis(0, e.FValue * Mathf.Abs(InputSensitivityProfile.PanYResult) * 0.01f);
			}
		}

		/// <summary>
		/// Any nonzero move cancels a running transition; a zero move still calls Agent.Move with a
		/// zero vector.
		/// </summary>
		private void MoveNavMeshAgentAxis(float forwardSpeed, float rightSpeed)
		{
			if (forwardSpeed != 0 || rightSpeed != 0)
			{
				CancelTransition();
			}

			// Forward and right are flattened to the horizontal plane and normalized, so the step
			// length does not depend on the camera pitch.
			Vector3 forward = transform.forward;
			forward.y = 0;
			Vector3 right = transform.right;
			right.y = 0;
			Agent.Move(forward.normalized * forwardSpeed + right.normalized * rightSpeed);
		}

		public override void RegisterInput()
		{
			base.RegisterInput();

			// Pointer up and drag are registered with EEventReceive.Always; the unregister calls
			// below pass ushort.MaxValue.
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterPointerUp(HandlePointerUp, 0, EEventReceive.Always, null);
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterPointerDown(HandlePointerDown, null);
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterPointerDrag(HandlePointerDrag, 0, EEventReceive.Always, null);
			// Pan using keyboard.
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterAxis("Vertical", HandleAxis, null);
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.RegisterAxis("Horizontal", HandleAxis, null);

			RegisterInputPost();
		}

		public override void UnregisterInput()
		{
			base.UnregisterInput();

			// Any pointer.
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.UnregisterPointerUp(HandlePointerUp, ushort.MaxValue);
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.UnregisterPointerDown(HandlePointerDown, ushort.MaxValue);
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.UnregisterPointerDrag(HandlePointerDrag, ushort.MaxValue);
			// Pan using keyboard.
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.UnregisterAxis("Vertical", HandleAxis);
			SingletonMonoBehaviourNonNullablePersistent<InputProcessor>.Instance.UnregisterAxis("Horizontal", HandleAxis);

			UnregisterInputPost();
		}

		/// <summary>
		/// Angles are wrapped by MathHelper.ModAngle, and walk flags are stored as None so
		/// restoring a state never resumes a look-at auto-walk.
		/// </summary>
		public override CameraState GetCameraState(bool fromTransition)
		{
            CameraStateCameraNavMeshAgent cameraStateCurrent = new CameraStateCameraNavMeshAgent(base.GetCameraState(fromTransition))
            {
                _fRotationAzimut = MathHelper.ModAngle(Azimut), 
				_fRotationElevation = MathHelper.ModAngle(Elevation), 
				_fRotationElevationMin = _cameraStateCurrentPartial._fRotationElevationMin, 
				_fRotationElevationMax = _cameraStateCurrentPartial._fRotationElevationMax, 
				_walkFlags = ENavMeshAgentControllerWalkFlag.None, 
				_fNavMeshAgenSpeed = AgentSpeed, 
				_fNavMeshAgenAccelration = AgentAccelration, 
				_fDistance = Distance, 
				_v3PositionCamera = Position
			};

			return cameraStateCurrent;
		}

		/// <summary>
		/// Pending transitions are cancelled first; a state of another type only gets the base
		/// handling. Agent speed, acceleration and elevation limits are applied at once, then
		/// angles and destination follow the configured mode.
		/// </summary>
		public override void SetCameraState(CameraState cs, NullInterpolation interpolation)
		{
			CancelTransition();

			base.SetCameraState(cs, interpolation);

			CameraStateCameraNavMeshAgent navMeshAgentCameraState = cs as CameraStateCameraNavMeshAgent;

			if (navMeshAgentCameraState == null)
			{
				return;
			}

			AgentSpeed = navMeshAgentCameraState._fNavMeshAgenSpeed;
			AgentAccelration = navMeshAgentCameraState._fNavMeshAgenAccelration;
			_cameraStateCurrentPartial._fRotationElevationMin = navMeshAgentCameraState._fRotationElevationMin;
			_cameraStateCurrentPartial._fRotationElevationMax = navMeshAgentCameraState._fRotationElevationMax;

			ENavMeshAgentControllerSetStateMode setStateMode = _navMeshAgentControllerSetStateMode;

			// Sequential mode walks first: both angle interpolations start disabled and are
			// enabled by the destination interpolation's _onTransitionDone once the walk finishes.
			if (setStateMode == ENavMeshAgentControllerSetStateMode.SetDestinationAndAnglesSequential)
			{
				PropertyInterpolation propertyInterpolationAzimut = CameraInterpolationHelper.GetPropertyInterpolation(interpolation, this, "Azimut", typeof(float), Azimut, navMeshAgentCameraState._fRotationAzimut, InterpolationInterpolator.InterpolationValueType.Angle);
				PropertyInterpolation propertyInterpolationElevation = CameraInterpolationHelper.GetPropertyInterpolation(interpolation, this, "Elevation", typeof(float), Elevation, navMeshAgentCameraState._fRotationElevation, InterpolationInterpolator.InterpolationValueType.Angle);

				if (propertyInterpolationAzimut != null && propertyInterpolationAzimut.IsValid &&
					propertyInterpolationElevation != null && propertyInterpolationElevation.IsValid)
				{
					NavMeshAgentDestinationInterpolation navMeshAgentDestinationInterpolation = new NavMeshAgentDestinationInterpolation(this, navMeshAgentCameraState._v3PositionCamera);
					// Initially disabled.
					propertyInterpolationAzimut.Enabled = false;
					propertyInterpolationElevation.Enabled = false;
					// Enable rotation when target destination is reached.
					navMeshAgentDestinationInterpolation._onTransitionDone += propertyInterpolationAzimut.SetEnabledUpdateSourceValue;
					navMeshAgentDestinationInterpolation._onTransitionDone += propertyInterpolationElevation.SetEnabledUpdateSourceValue;

					AddValueInterpolation(navMeshAgentDestinationInterpolation);
					AddValueInterpolation(propertyInterpolationAzimut);
					AddValueInterpolation(propertyInterpolationElevation);
				}
				else
				{
					// If either angle interpolation cannot be built or is invalid, the state falls
					// back to simultaneous mode.
					setStateMode = ENavMeshAgentControllerSetStateMode.SetDestinationAndAnglesSimultaniously;
				}
			}

			// The Azimut and Elevation setters clear the look-at flags while the Destination
			// setter sets them, so the destination is applied last. An angle that cannot be
			// interpolated is set directly.
			if (setStateMode == ENavMeshAgentControllerSetStateMode.SetDestinationAndAnglesSimultaniously)
			{
				if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Azimut", typeof(float), Azimut, navMeshAgentCameraState._fRotationAzimut, InterpolationInterpolator.InterpolationValueType.Angle))
				{
					Azimut = navMeshAgentCameraState._fRotationAzimut;
				}

				if (!CameraInterpolationHelper.AddPropertyInterpolation(this, interpolation, this, "Elevation", typeof(float), Elevation, navMeshAgentCameraState._fRotationElevation, InterpolationInterpolator.InterpolationValueType.Angle))
				{
					Elevation = navMeshAgentCameraState._fRotationElevation;
				}

				// Set after angles so the WalkFlags don't get messed up!
				SetDestination(navMeshAgentCameraState._v3PositionCamera, interpolation);
			}
		}

		/// <summary>
		/// Does nothing off the NavMesh; otherwise stops the agent, drops its path and clears the
		/// flags, which also turns off the agent's own rotation.
		/// </summary>
		private void StopAutoWalk()
		{
			if (!AgentHasNavMesh)
			{
				return;
			}
			
			Agent.isStopped = true;
			Agent.ResetPath();

			WalkFlags = ENavMeshAgentControllerWalkFlag.None;
		}

		/// <summary>
		/// The auto-walk is always stopped, but the base cancellation and its notification only run
		/// while value interpolations are queued.
		/// </summary>
		public override void CancelTransition(bool notify = true)
		{
			StopAutoWalk();

			if (ValueInterpolationCount == 0)
			{
				return;
			}
	
			base.CancelTransition(notify);
		}

		public override Vector3 Position
		{
			get
			{ 
				return transform.position;
			}
			set
			{
				// The walk is stopped before Warp so the agent does not resume its old path from
				// the new position.
				StopAutoWalk();

				Agent.Warp(value);

				OnPositionChanged(Position);
			}
		}

		/// <summary>
		/// If auto pilot is engaged, the camera will try to chase this target.
		/// When walking the camera will look at the target.
		/// Setting target while in autopilot, target gets updated, could be used for tracking.
		/// </summary>
		public override Vector3 Target
		{
			get
			{
				// The target is the point Distance units ahead along the camera's forward axis.
				return Position + transform.forward * Distance;
			}
			set
			{
				// Converts the target into spherical angles around Position, in degrees; a polar
				// angle of 90 gives an elevation of 0, and an azimuth of 0 gives an Azimut of 90.
				float polar = 0;
				float azimut = 0;
				float fRadialDistance = 0;
				MathHelper.GetSphereCoordinates(Position, value, out polar, out azimut, out fRadialDistance);
				polar *= Mathf.Rad2Deg;
				azimut *= Mathf.Rad2Deg;

				Elevation = -90 + polar;
				Azimut = -azimut + 90;
				Distance = fRadialDistance;

				OnTargetChanged(Target);
			}
		}

		public override Vector3 Destination
		{
			get
			{
				return Agent.destination;
			}
			set
			{
				// Instantly cancel current destination if any.
				StopAutoWalk();

				Agent.SetDestination(value);
				_iSetDestinationCallFrame = Time.frameCount;
				WalkFlags = ENavMeshAgentControllerWalkFlag.LookAtCenterAzimut | ENavMeshAgentControllerWalkFlag.LookAtCenterElevation;
				CameraSmoothing = _cameraSmoothingAutoCenter;

				OnDestinationChanged(Destination);
			}
		}

		public override Vector3 LookAt
		{
			get
			{
				return Target;
			}
			set
			{
				Target = value;
			}
		}

		public override Vector2 ViewAngles
		{
			get
			{
				return new Vector2(Elevation, Azimut);
			}
			set
			{
				Elevation = value.x;
				Azimut = value.y;
			}
		}

		/// <summary>
		/// Camera elevation relative to world up. 
		/// </summary>
		public override float Elevation
		{
			get
			{
				return _cameraStateCurrentPartial._fRotationElevation;
			}
			set
			{
				// The target is synced to the new value so smoothing does not pull the elevation
				// back to an older target.
				_cameraStateCurrentPartial._fRotationElevation = value;
				_fRotateElevationInput = Elevation;

				// Manual input.
				RemoveFlags(ENavMeshAgentControllerWalkFlag.LookAtCenterElevation);

				OnElevationChanged(Elevation);
			}
		}

		/// <summary>
		/// Camera azimut relative to world up.
		/// </summary>
		public override float Azimut
		{
			get
			{
				return _cameraStateCurrentPartial._fRotationAzimut;
			}
			set
			{
				// The target is synced here for the same reason as in Elevation.
				_cameraStateCurrentPartial._fRotationAzimut = value;
				_fRotateAzimutInput = _cameraStateCurrentPartial._fRotationAzimut;

				// Manual input.
				RemoveFlags(ENavMeshAgentControllerWalkFlag.LookAtCenterAzimut);

				OnAzimutChanged(Azimut);
			}
		}

		/// <summary>
		/// Camera distance (for zooming).
		/// </summary>
		public override float Distance
		{
			get
			{
				return _cameraStateCurrentPartial._fDistance;
			}
			set
			{
				_cameraStateCurrentPartial._fDistance = value;

				OnDistanceChanged(Distance);
			}
		}

		public float ElevationInput
		{
			get
			{
				return _fRotateElevationInput;
			}
			set
			{
				_fRotateElevationInput = value;
			}
		}

		public float AzimutInput
		{
			get
			{
				return _fRotateAzimutInput;
			}
			set
			{
				_fRotateAzimutInput = value;
			}
		}

		public float AgentSpeed
		{
			get
			{ 
				return _navMeshAgent.speed;
			}
			set
			{
				_navMeshAgent.speed = value;
			}
		}

		public float AgentAccelration
		{
			get
			{
				return _navMeshAgent.acceleration;
			}
			set
			{
				_navMeshAgent.acceleration = value;
			}
		}

		/// <summary>
		/// Sets the following target.
		/// </summary>
		/// <param name="value">Target.</param>
		/// <param name="interpolation">Interpolation.</param>
		public override void SetDestination(Vector3 value, ValueInterpolation interpolation)
		{
			// Without interpolation the base applies the destination directly; otherwise a
			// NavMeshAgentDestinationInterpolation sets Destination when the interpolations run.
			if (interpolation == null)
			{
				base.SetDestination(value, interpolation);
			}
			else
			{
				AddValueInterpolation(new NavMeshAgentDestinationInterpolation(this, value));
			}
		}

		public override CameraSmoothing GetCameraSmoothing()
		{
			return _cameraSmoothingInput;
		}

		/// <summary>
		/// Called when a user input triggers camera state change.
		/// </summary>
		public override void OnUserInput()
		{
			// Input always switches back to the input smoothing; while walking, the targets are
			// reset to the current angles so the view does not jump to stale targets.
			CameraSmoothing = _cameraSmoothingInput;

			if (AgentIsGoingToDestination)
			{
				// Invalidate to make azimut look direction towards center.
				_fRotateAzimutInput = Azimut;
				_fRotateElevationInput = Elevation;
			}

			// Depending on InputInterruptsTransition, input either cancels every transition or
			// only stops the walk.
			if (InputInterruptsTransition)
			{
				CancelTransition();
			}
			else
			{
				StopAutoWalk();
			}

			OnUserInputInvoke();
		}

		private void HandlePanSensitivityChanged(float value)
		{
			// The initial state is cast directly, so it must be a CameraStateCameraNavMeshAgent or
			// this throws; speed and acceleration scale from its values, e.g. an initial speed of
			// 2 with value 1.5 gives 3.
			CameraStateCameraNavMeshAgent cameraStateCameraNavMeshAgent = (CameraStateCameraNavMeshAgent)_cameraStateInit;

			// Adjust speed relative to initial CameraState agent speed and acceleration.
			Agent.speed = cameraStateCameraNavMeshAgent._fNavMeshAgenSpeed * value;
			Agent.acceleration = cameraStateCameraNavMeshAgent._fNavMeshAgenAccelration * value;
		}

		/// <summary>
		/// The pan listener moves from the old profile to the new one and is applied at once, so
		/// agent speed matches the new profile immediately.
		/// </summary>
		protected override void InputSensitivityProfileChanged(CameraInputSensitivity profileOld, CameraInputSensitivity profileNew)
		{
			base.InputSensitivityProfileChanged(profileOld, profileNew);

			if (profileOld != null)
			{
				profileOld.PanXModifyChanged -= HandlePanSensitivityChanged;
			}

			if (profileNew != null)
			{
				profileNew.PanXModifyChanged += HandlePanSensitivityChanged;
				HandlePanSensitivityChanged(profileNew.PanXModify);
			}
		}

		public enum ENavMeshAgentControllerSetStateMode
		{
			SetDestinationAndAnglesSimultaniously,
			SetDestinationAndAnglesSequential
		}
		
		[Flags]
		public enum ENavMeshAgentControllerWalkFlag
		{
			None = 0,
			LookAtCenterAzimut = 1,
			LookAtCenterElevation = 2
		}
	}
}
