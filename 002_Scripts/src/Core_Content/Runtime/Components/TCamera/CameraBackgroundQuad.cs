/*
 * Sizes and places a background quad so it fills the camera's view just inside the far clip plane.
 * Start subscribes to resolution and main-camera changes, then calls Refresh. Refresh goes through
 * HandleResolutionChanged, which fetches the current camera if none is held, records the far clip
 * and field of view, and computes position and scale. Update calls Refresh again only while a
 * monitor flag is set and one of those recorded values has changed. With both flags off the
 * component disables itself after the first placement, and the property setters turn it back on.
 */
using UnityEngine;
using UnityEngine.Serialization;
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TEditor.TUtility.TPropertyAttribute;
using TUnityExtended = NordaVan.TCore.TUtilities.TTypes.TUnityExtended;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TUtilities.TStatic;

namespace NordaVan.TCoreContent.TCamera {
	/// <summary>
	/// Math for filling a camera view cone with a quad, so, a background can be rendered with that quad.
	/// </summary>
	public class CameraBackgroundQuad : MonoBehaviour {
		/// <summary>
		/// The quad's local z becomes farClipPlane times this value, e.g. 1000 * 0.98 = 980.
		/// </summary>
		[SerializeField]
		[FormerlySerializedAs("_fDistanceFarClipMultiplier")]
		[Help("Distance at which the quad is placed. Linear interpolation between camera near and far plane.", HelpAttribute.EHelpAttributeColor.LightGreen)]
		private float _distanceFarClipMultiplier = 0.98f;

		/// <summary>
		/// Multiplies both width and height of the computed quad size.
		/// </summary>
		[SerializeField]
		private float _scale = 1f;

		[SerializeField]
		[FormerlySerializedAs("_transformBackgroundQuad")]
		[Help("<b>Quad</b> that will be placed in the camera view cone", HelpAttribute.EHelpAttributeColor.Yellow)]
		private Transform _transformBackgroundQuad;

		[SerializeField]
		[Help("If active, the compontent will check for clip changes and adjust the quad at runtime.\nElse the quad will be placed at startup.", HelpAttribute.EHelpAttributeColor.LightGreen)]
		[FormerlySerializedAs("_bCheckFarClipChange")]
		private bool _monitorFarClipChange = false;

		[SerializeField]
		private bool _monitorFoVChange = false;

		public bool MonitorFarClipChange {
			get {
				return _monitorFarClipChange;
			}
			set {
				_monitorFarClipChange = value;
				// Keeps Update running only while at least one monitor is on.
				enabled = _monitorFoVChange || _monitorFarClipChange;
			}
		}

		public bool MonitorFoVChange {
			get {
				return _monitorFoVChange;
			}
			set {
				_monitorFoVChange = value;
				enabled = _monitorFoVChange || _monitorFarClipChange;
			}
		}

		private Camera _camera;
		/// <summary>
		/// Overwritten on each placement; stays at the sentinel while no camera is known.
		/// </summary>
		private float _farClipLast = float.MaxValue;
		private float _fovLast = float.MaxValue;

		void Start() {
			SingletonMonoBehaviourNonNullablePersistent<ScreenManager>.Instance.ResolutionChanged += HandleResolutionChanged;
			SingletonCSharp<CameraManager>.Instance.MainCameraControllerChanged += HandleCameraControllerChanged;
			Refresh();
			// Placement has already happened once, so with no monitoring Update has nothing left
			// to do.
			if(!MonitorFarClipChange && !MonitorFoVChange) {
				enabled = false;
			}
		}

		void OnDestroy() {
			var screenManager = SingletonMonoBehaviourNonNullablePersistent<ScreenManager>.InstanceQuery;
			if(screenManager != null) {
				screenManager.ResolutionChanged -= HandleResolutionChanged;
			}
			var cameraManager = SingletonCSharp<CameraManager>.InstanceQuery;
			if(cameraManager != null) {
				cameraManager.MainCameraControllerChanged -= HandleCameraControllerChanged;
			}
		}

		void Update() {
			if(_camera == null || (_monitorFarClipChange == false && _monitorFoVChange == false)) {
				return;
			}
			if(_monitorFarClipChange && _camera.farClipPlane != _farClipLast) {
				Refresh();
			}
			// Compared against the field of view recorded at the last placement.
			if(_monitorFoVChange && CameraHelper.GetFieldOfViewFromProjectionMatrix(_camera) != _fovLast) {
				Refresh();
			}
		}

		void HandleResolutionChanged(object sender, TUnityExtended.ResolutionExtended re) {
			if(_camera == null) {
				// The camera is picked up lazily from the current controller when the event
				// arrives before any controller change.
				HandleCameraControllerChanged(CameraManager.CurrentCameraController);
			}
			if(_camera == null) {
				return;
			}

			// Recorded before placing so Update's comparisons see the values this placement used.
			_farClipLast = _camera.farClipPlane;
			_fovLast = CameraHelper.GetFieldOfViewFromProjectionMatrix(_camera);

			// Screen pixel (0,0) at depth farClipPlane is the bottom-left corner of the view at
			// the far plane; in camera space its x and y are the half-width and half-height there.
			// Example: 60° vertical FoV, far 1000 gives |y| ≈ 1000 * tan 30° ≈ 577, so height ≈
			// 1155.
			var p = _camera.ScreenToWorldPoint(new Vector3(0, 0, _camera.farClipPlane));
			var v = _camera.worldToCameraMatrix.MultiplyPoint(p);

			// Local position along the parent's z axis, so the quad only lines up with the view
			// when it sits under the camera's transform.
			_transformBackgroundQuad.localPosition = new Vector3(0, 0, _camera.farClipPlane * _distanceFarClipMultiplier);
			// Width and height are full extents (twice the half-extents), giving the view size for
			// a unit-sized quad mesh.
			_transformBackgroundQuad.localScale = new Vector3(2f * Mathf.Abs(v.x) * _scale, 2f * Mathf.Abs(v.y) * _scale, 1f);
		}

		void HandleCameraControllerChanged(CameraController cc) {
			// A null controller clears the camera, which makes Update and the resolution handler
			// do nothing.
			_camera = (cc != null) ? cc.Camera : null;
		}

		public void Refresh() {
			// The handler ignores the resolution argument and reads the camera directly.
			HandleResolutionChanged(null, new TUnityExtended.ResolutionExtended(Screen.width, Screen.height, Screen.fullScreen));
		}
	}
}
