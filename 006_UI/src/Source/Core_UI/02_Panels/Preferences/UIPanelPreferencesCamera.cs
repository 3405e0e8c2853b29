/*
 * Binds the camera preference controls to the input sensitivity profile of CameraManager's current
 * camera controller, in both directions. The panel follows the manager's main controller, then
 * that controller's profile, and re-subscribes to each whenever either changes. The profile stores
 * one signed value per axis, while the panel splits it into a magnitude shown on a slider and a
 * sign shown on an invert toggle. SetPan, SetRotate and SetZoom bring signed profile values into
 * the panel. The private properties carry slider and toggle edits back into the profile. Each
 * control is enabled and shown only if the profile marks that axis or its invert as modifiable.
 */
using UnityEngine;
using UnityEngine.UI;
using NordaVan.TCore.TUtilities;
using NordaVan.TCore.TCamera;

namespace NordaVan.TCoreUI.TUI {
    public class UIPanelPreferencesCamera : MonoBehaviour {
        #region FIELDS_SERIALIZED
        [SerializeField] private Text    _uiTextProfile;
        [SerializeField] private Slider  _uiSliderRotateSensitivity;
        [SerializeField] private Slider  _uiSliderPanSensitivity;
        [SerializeField] private Slider  _uiSliderZoomSensitivity;
        [SerializeField] private Toggle  _uiToggleRotateSensitivityInvert;
        [SerializeField] private Toggle  _uiTogglePanSensitivityInvert;
        [SerializeField] private Toggle  _uiToggleZoomSensitivityInvert;
        [SerializeField] private GameObject _goPanelRotate;
        [SerializeField] private GameObject _goPanelPan;
        [SerializeField] private GameObject _goPanelZoom;
        [SerializeField] private GameObject _goPanelRotateInvert;
        [SerializeField] private GameObject _goPanelPanInvert;
        [SerializeField] private GameObject _goPanelZoomInvert;
        #endregion

        #region FIELDS
        /// <summary>
        /// Controller whose profile events this panel is subscribed to; change it only through
        /// CameraControllerCurrent so subscriptions move with it.
        /// </summary>
        private CameraController _ccCurrent;
        private CameraInputSensitivity _inputProfileCurrent;
        /// <summary>
        /// Magnitudes only, kept non-negative by Mathf.Abs in every writer; the sign of each axis
        /// lives in the matching invert flag.
        /// </summary>
        private float _pan, _rotate, _zoom;
        private bool _panInvert, _rotateInvert, _zoomInvert;
        /// <summary>
        /// Shared by all six value setters: the first call to any of them skips its equality check,
        /// and after that every one compares.
        /// </summary>
        private bool _valueSetCheck;
        private bool _cameraControllerSetCheck;
        private bool _inputProfileCurrentSetCheck;
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Slider-side entry for pan: the magnitude is stored and then combined with PanInvert to
        /// give the signed value written to the profile.
        /// </summary>
        private float Pan {
            get { return _pan; }
            set {
                value = Mathf.Abs(value);
                // Assigning the slider value below can raise its onValueChanged again with the
                // same magnitude; this check ends that repeat.
                if (CheckResetValue(ref _valueSetCheck) && value == _pan)
                    return;

                _pan = value;
                if ( _uiSliderPanSensitivity != null ) _uiSliderPanSensitivity.value = _pan;
                if ( InputProfileCurrent != null ) InputProfileCurrent.PanModify = PanInvert ? -Pan : Pan;
            }
        }

        private bool PanInvert {
            get { return _panInvert; }
            set {
                if (CheckResetValue(ref _valueSetCheck) && value == _panInvert )
                    return;
                
                _panInvert = value;
                if ( _uiTogglePanSensitivityInvert != null ) _uiTogglePanSensitivityInvert.isOn = _panInvert;
                if ( InputProfileCurrent != null ) InputProfileCurrent.PanModify = PanInvert ? -Pan : Pan;
            }
        }

        /// <summary>
        /// Unlike pan and zoom, rotate writes the profile through SetProfileRotate, which respects
        /// the profile's modifiable flags.
        /// </summary>
        private float Rotate {
            get { return _rotate; }
            set {
                value = Mathf.Abs(value);
                if (CheckResetValue(ref _valueSetCheck) && value == _rotate)
                    return;

                _rotate = value;
                if ( _uiSliderRotateSensitivity != null ) _uiSliderRotateSensitivity.value = _rotate;
                SetProfileRotate();
            }
        }

        private bool RotateInvert {
            get { return _rotateInvert; }
            set {
                if ( CheckResetValue(ref _valueSetCheck) && value == _rotateInvert )
                    return;

                _rotateInvert = value;
                if ( _uiToggleRotateSensitivityInvert != null ) _uiToggleRotateSensitivityInvert.isOn = _rotateInvert;
                SetProfileRotate();
            }
        }

        private float Zoom {
            get { return _zoom; }
            set {
                value = Mathf.Abs(value);
                if (CheckResetValue(ref _valueSetCheck) && value == _zoom)
                    return;

                _zoom = value;
                if ( _uiSliderZoomSensitivity != null ) _uiSliderZoomSensitivity.value = _zoom;
                if (InputProfileCurrent != null) InputProfileCurrent.ZoomModify = ZoomInvert ? -Zoom : Zoom;
            }
        }

        private bool ZoomInvert {
            get { return _zoomInvert; }
            set {
                if (CheckResetValue(ref _valueSetCheck) && value == _zoomInvert)
                    return;
                
                _zoomInvert = value;
                if ( _uiToggleZoomSensitivityInvert != null ) _uiToggleZoomSensitivityInvert.isOn = _zoomInvert;
                if (InputProfileCurrent != null) InputProfileCurrent.ZoomModify = ZoomInvert ? -Zoom : Zoom;
            }
        }
            
        /// <summary>
        /// Swapping the controller moves the sensitivity-change subscription from the old
        /// controller to the new one, then pulls the new controller's profile. Null leaves no
        /// controller subscribed and clears the profile.
        /// </summary>
        private CameraController CameraControllerCurrent {
            get { return _ccCurrent; }
            set {
                if (CheckResetValue(ref _cameraControllerSetCheck) && CameraControllerCurrent == value)
                    return;

                UnregisterCameraCController(_ccCurrent);
                _ccCurrent = value;
                RegisterCameraController(_ccCurrent);
                InputProfileCurrent = (_ccCurrent != null) ? _ccCurrent.InputSensitivityProfile : null;
            }
        }

        /// <summary>
        /// Swapping the profile moves its change subscriptions and refreshes control
        /// interactability and visibility. It then copies the profile's signed values in with
        /// valueCheck false, so the sliders and toggles are rewritten even when the stored numbers
        /// already match.
        /// </summary>
        private CameraInputSensitivity InputProfileCurrent {
            get { return _inputProfileCurrent; }
            set {
                if (CheckResetValue(ref _inputProfileCurrentSetCheck) && _inputProfileCurrent == value)
                    return;

                UnregisterCameraInputSensitivity(_inputProfileCurrent);
                _inputProfileCurrent = value;
                RegisterCameraInputSensitivity(_inputProfileCurrent);

                SetActiveSensitivityUIControls(_inputProfileCurrent);

                if (_inputProfileCurrent != null) {
                    SetPan(_inputProfileCurrent.PanModify, false);
                    SetRotate(_inputProfileCurrent.RotateModify, false);
                    SetZoom(_inputProfileCurrent.ZoomModify, false);
                }

                // Shows the profile ID, or "-" when no profile is set.
                if ( _uiTextProfile != null ) _uiTextProfile.text = ( _inputProfileCurrent != null ) ? _inputProfileCurrent.ID : "-";
            }
        }
        #endregion
        
        #region MONO_BEHAVIOUR
        /// <summary>
        /// Register runs first so the manager events are hooked before the current controller is
        /// read. The second call below passes the same profile the controller setter just applied,
        /// so it returns at the equality check.
        /// </summary>
        private void Start () {
            Register();

            if (CameraManager.Instance != null) {
                CameraController cc = CameraManager.CurrentCameraController;
                HandleCameraControllerChanged(cc);
                if (cc != null)
                    HandleCameraControllerInputSensitivityChanged(null, cc.InputSensitivityProfile);
            }
            
            // Disabling the component leaves the event subscriptions made above in place, so the
            // panel keeps reacting to camera and control changes.
            enabled = false;
        }

        /// <summary>
        /// Setting both to null unsubscribes from the last profile and controller. The controller
        /// setter's own null write of the profile then hits the equality check.
        /// </summary>
        private void OnDestroy() {
            Unregister();

            InputProfileCurrent = null;
            CameraControllerCurrent = null;
        }
        #endregion

        #region REGISTER
        private void Register () {
            // Removing first means repeated calls never add a handler twice.
            Unregister();

            if (CameraManager.Instance != null) {
                CameraManager.Instance.MainCameraControllerChanged += HandleCameraControllerChanged;
                CameraManager.Instance.CameraControllerRemoved += HandleCameraRemoved;
            }

            if ( _uiSliderPanSensitivity != null )  _uiSliderPanSensitivity.onValueChanged.AddListener(HandleSliderPanSensitivityChanged);
            if ( _uiTogglePanSensitivityInvert != null )  _uiTogglePanSensitivityInvert.onValueChanged.AddListener(HandleTogglePanInvertChanged);
            if ( _uiSliderRotateSensitivity != null ) _uiSliderRotateSensitivity.onValueChanged.AddListener(HandleSliderRotateSensitivityChanged);
            if ( _uiToggleRotateSensitivityInvert != null ) _uiToggleRotateSensitivityInvert.onValueChanged.AddListener(HandleToggleRotateInvertChanged);
            if ( _uiSliderZoomSensitivity != null ) _uiSliderZoomSensitivity.onValueChanged.AddListener(HandleSliderZoomSensitivityChanged);
            if ( _uiToggleZoomSensitivityInvert != null ) _uiToggleZoomSensitivityInvert.onValueChanged.AddListener(HandleToggleZoomInvertChanged);
        }

        private void Unregister () {
            if (CameraManager.Instance != null) {
                CameraManager.Instance.MainCameraControllerChanged -= HandleCameraControllerChanged;
                CameraManager.Instance.CameraControllerRemoved -= HandleCameraRemoved;
            }

            if ( _uiSliderPanSensitivity != null )  _uiSliderPanSensitivity.onValueChanged.RemoveListener(HandleSliderPanSensitivityChanged);
            if ( _uiTogglePanSensitivityInvert != null )  _uiTogglePanSensitivityInvert.onValueChanged.RemoveListener(HandleTogglePanInvertChanged);
            if ( _uiSliderRotateSensitivity != null ) _uiSliderRotateSensitivity.onValueChanged.RemoveListener(HandleSliderRotateSensitivityChanged);
            if ( _uiToggleRotateSensitivityInvert != null ) _uiToggleRotateSensitivityInvert.onValueChanged.RemoveListener(HandleToggleRotateInvertChanged);
            if ( _uiSliderZoomSensitivity != null ) _uiSliderZoomSensitivity.onValueChanged.RemoveListener(HandleSliderZoomSensitivityChanged);
            if ( _uiToggleZoomSensitivityInvert != null ) _uiToggleZoomSensitivityInvert.onValueChanged.RemoveListener(HandleToggleZoomInvertChanged);
        }

        private void HandleCameraControllerChanged(CameraController cameraController) {
            CameraControllerCurrent = cameraController;
        }

        /// <summary>
        /// Clears the binding only if the removed controller is the one being tracked; removal of
        /// any other controller is ignored.
        /// </summary>
        private void HandleCameraRemoved(CameraController cameraController) {
            if (CameraControllerCurrent == cameraController)
                CameraControllerCurrent = null;
        }

        private void RegisterCameraController (CameraController cc) {
            // Removing before adding keeps a controller from being subscribed twice if the same
            // instance is registered again.
            UnregisterCameraCController(cc);

            if ( cc == null )
                return;

            cc._onCameraInputSensitivityChanged += HandleCameraControllerInputSensitivityChanged;
        }

        private void UnregisterCameraCController (CameraController cc) {
            if ( cc == null )
                return;

            cc._onCameraInputSensitivityChanged -= HandleCameraControllerInputSensitivityChanged;
        }

        /// <summary>
        /// The sender is ignored; the panel simply adopts the profile it is given.
        /// </summary>
        public void HandleCameraControllerInputSensitivityChanged(object sender, CameraInputSensitivity cameraInputSensitivity) {
            InputProfileCurrent = cameraInputSensitivity;
        }

        private void RegisterCameraInputSensitivity (CameraInputSensitivity inputProfile) {
            if ( inputProfile == null )
                return;

            UnregisterCameraInputSensitivity(inputProfile);

            inputProfile.PanXModifyChanged += HandleProfilePanSensitivityChanged;
            inputProfile.RotateXModifyChanged += HandleProfileRotateSensitivityChanged;
            inputProfile.ZoomModifyChanged += HandleProfileZoomSensitivityChanged;
        }

        private void UnregisterCameraInputSensitivity (CameraInputSensitivity inputProfile) {
            if ( inputProfile == null )
                return;

            inputProfile.PanXModifyChanged -= HandleProfilePanSensitivityChanged;
            inputProfile.RotateXModifyChanged -= HandleProfileRotateSensitivityChanged;
            inputProfile.ZoomModifyChanged -= HandleProfileZoomSensitivityChanged;
        }

        /// <summary>
        /// Profile-side changes arrive as signed values. SetPan's equality check drops the echo
        /// when the panel itself just wrote that value.
        /// </summary>
        private void HandleProfilePanSensitivityChanged (float value) {
            SetPan(value);
        }

        private void HandleProfileRotateSensitivityChanged (float value) {
            SetRotate(value);
        }

        private void HandleProfileZoomSensitivityChanged (float value) {
            SetZoom(value);
        }

        /// <summary>
        /// Slider edits are applied only when a profile exists and allows the axis to change;
        /// otherwise the value is not stored.
        /// </summary>
        private void HandleSliderPanSensitivityChanged (float value) {
            if ( InputProfileCurrent != null && InputProfileCurrent.PanModifiable ) Pan = value;
        }

        private void HandleSliderRotateSensitivityChanged (float value) {
            if ( InputProfileCurrent != null && InputProfileCurrent.RotateModifiable ) Rotate = value;
        }

        private void HandleSliderZoomSensitivityChanged (float value) {
            if ( InputProfileCurrent != null && InputProfileCurrent.ZoomModifiable ) Zoom = value;
        }

        private void HandleTogglePanInvertChanged (bool value) {
            if ( InputProfileCurrent != null && InputProfileCurrent.PanInvertModifiable ) PanInvert = value;
        }

        private void HandleToggleRotateInvertChanged (bool value) {
            if ( InputProfileCurrent != null && InputProfileCurrent.RotateInvertModifiable ) RotateInvert = value;
        }

        private void HandleToggleZoomInvertChanged (bool value) {
            if ( InputProfileCurrent != null && InputProfileCurrent.ZoomInvertModifiable ) ZoomInvert = value;
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Splits a signed value into magnitude and sign and writes the backing fields directly,
        /// bypassing the property setters. For example, -2 gives _pan 2 and _panInvert true, the
        /// slider shows 2, the toggle is on, and the profile gets -2. Zero counts as not inverted.
        /// With valueCheck true, a value equal to the current signed pan returns early.
        /// </summary>
        private void SetPan (float value, bool valueCheck = true) {
            float valueCurrent = PanInvert ? -Pan : Pan;
            if ( valueCheck && value == valueCurrent )
                return;

            _pan = Mathf.Abs(value);
            _panInvert = (value < 0f) ? true : false;

            // The slider and toggle events raised by these writes reach the property setters,
            // which find the values already stored and return.
            if ( _uiSliderPanSensitivity != null )
                _uiSliderPanSensitivity.value = Pan;

            if ( InputProfileCurrent != null )
                InputProfileCurrent.PanModify = PanInvert ? -Pan : Pan;

            if ( _uiTogglePanSensitivityInvert != null )
                _uiTogglePanSensitivityInvert.isOn = PanInvert;

            if ( InputProfileCurrent != null )
                InputProfileCurrent.PanModify = PanInvert ? -Pan : Pan;
        }

        /// <summary>
        /// Same split as SetPan, but the profile is written through SetProfileRotate, so the
        /// modifiable flags decide which parts of the value reach it.
        /// </summary>
        private void SetRotate (float value, bool valueCheck = true) {
            float valueCurrent = RotateInvert ? -Rotate : Rotate;
            if ( valueCheck && value == valueCurrent )
                return;

            _rotate = Mathf.Abs(value);
            _rotateInvert = (value < 0f) ? true : false;

            if ( _uiSliderRotateSensitivity != null )
                _uiSliderRotateSensitivity.value = Rotate;

            if ( _uiToggleRotateSensitivityInvert != null )
                _uiToggleRotateSensitivityInvert.isOn = RotateInvert;

            SetProfileRotate();
        }

        /// <summary>
        /// Zoom counterpart of SetPan, writing the signed zoom straight to the profile.
        /// </summary>
        private void SetZoom (float value, bool valueCheck = true) {
            float valueCurrent = ZoomInvert ? -Zoom : Zoom;
            if ( valueCheck && value == valueCurrent )
                return;

            _zoom = Mathf.Abs(value);
            _zoomInvert = (value < 0f) ? true : false;

            if ( _uiSliderZoomSensitivity != null )
                _uiSliderZoomSensitivity.value = Zoom;

            if ( InputProfileCurrent != null )
                InputProfileCurrent.ZoomModify = ZoomInvert ? -Zoom : Zoom;

            if ( _uiToggleZoomSensitivityInvert != null)
                _uiToggleZoomSensitivityInvert.isOn = ZoomInvert;

            if ( InputProfileCurrent != null )
                InputProfileCurrent.ZoomModify = ZoomInvert ? -Zoom : Zoom;
        }

        /// <summary>
        /// Builds the rotate value from two parts. The magnitude is the panel's if rotate is
        /// modifiable, else the profile's own. The sign is the panel's invert if that is
        /// modifiable, else the profile's current sign. For example, profile -1.5, rotate not
        /// modifiable, invert modifiable and RotateInvert false gives +1.5. With invert not
        /// modifiable, the same profile keeps -1.5.
        /// </summary>
        private void SetProfileRotate () {
            if ( InputProfileCurrent != null ) {
                float rotate = InputProfileCurrent.RotateModifiable ? Rotate : Mathf.Abs(InputProfileCurrent.RotateModify);
                if ( InputProfileCurrent.RotateInvertModifiable )
                    rotate = RotateInvert ? -rotate : rotate;
                else
                    rotate = ( InputProfileCurrent.RotateModify < 0f ) ? -rotate : rotate;

                InputProfileCurrent.RotateModify = rotate;
            }
        }

        /// <summary>
        /// With no profile every control is made non-interactable and every row is hidden.
        /// </summary>
        private void SetActiveSensitivityUIControls(CameraInputSensitivity inputProfile) {
            bool inputProfileValid = inputProfile != null;

            if ( _uiSliderRotateSensitivity != null )      _uiSliderRotateSensitivity.              interactable = inputProfileValid && inputProfile. RotateModifiable;
            if ( _uiSliderPanSensitivity != null )         _uiSliderPanSensitivity.                 interactable = inputProfileValid && inputProfile. PanModifiable;
            if ( _uiSliderZoomSensitivity != null )        _uiSliderZoomSensitivity.                interactable = inputProfileValid && inputProfile. ZoomModifiable;
            if ( _uiToggleRotateSensitivityInvert != null )_uiToggleRotateSensitivityInvert.        interactable = inputProfileValid && inputProfile. RotateInvertModifiable;
            if ( _uiTogglePanSensitivityInvert != null )   _uiTogglePanSensitivityInvert.           interactable = inputProfileValid && inputProfile. PanInvertModifiable;
            if ( _uiToggleZoomSensitivityInvert != null )  _uiToggleZoomSensitivityInvert.          interactable = inputProfileValid && inputProfile. ZoomInvertModifiable;

            // Rows are hidden as well as disabled, so axes the profile locks do not appear at all.
            if ( _goPanelRotate != null )       _goPanelRotate.SetActive(inputProfileValid && inputProfile.RotateModifiable);
            if ( _goPanelPan != null )          _goPanelPan   .SetActive(inputProfileValid && inputProfile.PanModifiable);
            if ( _goPanelZoom != null )         _goPanelZoom  .SetActive(inputProfileValid && inputProfile.ZoomModifiable);
            if ( _goPanelRotateInvert != null ) _goPanelRotateInvert.SetActive(inputProfileValid && inputProfile.RotateInvertModifiable);
            if ( _goPanelPanInvert != null )    _goPanelPanInvert.   SetActive(inputProfileValid && inputProfile.PanInvertModifiable);
            if ( _goPanelZoomInvert != null )   _goPanelZoomInvert.  SetActive(inputProfileValid && inputProfile.ZoomInvertModifiable);
        }
        /// <summary>
        /// Resets each axis magnitude to 1 if it is modifiable, otherwise keeps the profile's
        /// magnitude. Each sign is kept: the panel's invert where that is modifiable, else the
        /// profile's sign. For example, with pan and its invert modifiable and PanInvert true, pan
        /// becomes -1. It reads InputProfileCurrent without a check, so a profile must be set when
        /// it is called.
        /// </summary>
        public void ButtonResetSlider () {
            float value = 1f;
            bool invert = false;

            value = InputProfileCurrent.PanModifiable ? 1f : Mathf.Abs(InputProfileCurrent.PanModify);
            invert = InputProfileCurrent.PanInvertModifiable ? PanInvert : InputProfileCurrent.PanModify<0f;
            SetPan(invert ? -value : value);
            
            value = InputProfileCurrent.RotateModifiable ? 1f : Mathf.Abs(InputProfileCurrent.RotateModify);
            invert = InputProfileCurrent.RotateInvertModifiable ? RotateInvert : InputProfileCurrent.RotateModify<0f;
            SetRotate(invert ? -value : value);
            
            value = InputProfileCurrent.ZoomModifiable ? 1f : Mathf.Abs(InputProfileCurrent.ZoomModify);
            invert = InputProfileCurrent.ZoomInvertModifiable ? ZoomInvert : InputProfileCurrent.ZoomModify<0f;
            SetZoom(invert ? -value : value);
        }

        /// <summary>
        /// Resets the controller this panel is tracking, which can differ from the manager's main
        /// controller used by the next method.
        /// </summary>
        public void ButtonResetCamera () {
            if ( _ccCurrent != null )
                _ccCurrent.ResetCamera();
        }

        public void ResetCameraManagerMainCameracontroller () {
            if ( CameraManager.Instance == null || CameraManager.Instance.CameraControllerMain == null )
                return;

            CameraManager.Instance.CameraControllerMain.ResetCamera();
        }

        /// <summary>
        /// Returns the flag's previous value and then sets it to true. The first call on a false
        /// flag returns false, and every later call returns true.
        /// </summary>
        private bool CheckResetValue (ref bool value) {
            bool resetValue = value;
            value = true;
            return resetValue;
        }
        #endregion
    }
}
