/*
 * Defines a camera component marked obsolete that removes itself in Awake after logging a warning.
 * Its register and unregister helpers attach HandlePerspectiveOffsetChanged to a
 * CameraController's PerspectiveOffsetChanged event. Assigning CameraController moves that
 * listener to the new controller, and OnDestroy detaches it.
 */
namespace NordaVan.TCore.PostEffectStackv2 {
    using NordaVan.TCore.TCamera;
    using NordaVan.TCore.TUtilities.TStatic;
    using UnityEngine;

    
    [System.Obsolete]
    public class PostProcessingV2ResetProjectionInterface : MonoBehaviour {
        [SerializeField] private bool _autoRegister = true;

        [SerializeField]
        private CameraController _cameraController;
        
        public CameraController CameraController
        {
            get{
                // The controller is looked up lazily on the same GameObject when none is assigned.
                if(_cameraController == null)
                    _cameraController = GetComponent<CameraController>();                
                return _cameraController;
            }
            set {
                // The listener is removed from the old controller before the new one is stored and
                // registered.
                Unregister(_cameraController);
                _cameraController = value;
                Register(_cameraController);
            }
        }

        void Awake(){
            // The component always destroys itself here, whatever _autoRegister is set to.
            Debug.LogWarning("[PostProcessingV2ResetProjectionInterface.Awake] CAMERA_POSTV2_PROJECTIONHACK not set, destroying");
            ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true, false);            
        }

        void OnDestroy(){
            CameraController cameraController = this.CameraController;
            Unregister(cameraController);
        }

        void Register(CameraController cameraController){            
            if(cameraController == null){ return; }
			// Removing the listener before adding it keeps it from being attached twice to the
			// same controller.
			Unregister(cameraController);
      		cameraController.PerspectiveOffsetChanged.AddListener(HandlePerspectiveOffsetChanged);
      		// Called once at once with the current offset, so the handler does not wait for the
      		// first change event.
      		HandlePerspectiveOffsetChanged(cameraController.PerspectiveOffset);
        }

        void Unregister(CameraController cameraController){            
            if (null == cameraController){ return; }
            cameraController.PerspectiveOffsetChanged.RemoveListener(HandlePerspectiveOffsetChanged);
        }

        public void HandlePerspectiveOffsetChanged(Vector2 offset){
            CameraController cc = this.CameraController;
            if(cc == null){ return; }
            if(cc.Camera == null){ return; }            
        }
    }    
}
