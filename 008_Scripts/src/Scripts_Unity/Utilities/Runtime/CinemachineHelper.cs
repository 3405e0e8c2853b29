/*
 * Hands a CameraOrbit camera over to a Cinemachine timeline and back again. BindCameraOrbit finds
 * the camera, saves its update mode, applies the initial preset, switches it to LateUpdate,
 * enables its CinemachineBrain and binds that brain to one Cinemachine track of the
 * PlayableDirector. ReleaseCameraOrbit disables the brain, restores the saved mode, rebuilds an
 * orbit target from wherever the timeline left the camera, and raises _cameraReleased. Release
 * depends on Bind having run first to save the update mode.
 */
using System.Xml.Serialization;
using Cinemachine;

using NordaVan.TCore.TCamera;
using NordaVan.TCoreContent.TCamera.TCameraOrbit;

using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;

using NordaVan.TCore.TCamera.TCameraOrbit;
using NordaVan.TCore.TUtilities;

public class CinemachineCameraOrbit : MonoBehaviour
{
    [SerializeField]
    private CameraOrbit _co = null;

    [SerializeField]
    private SetCameraOrbitPresetTransitioned.ECameraOrbitFind _findMode;

    [SerializeField]
    private CameraOrbitPreset _presetInitial = null;

    [SerializeField]
    private PlayableDirector _director = null;
    [SerializeField]
    private int _bindingIndex = 0;

    [SerializeField]
    private UnityEvent _cameraReleased = null;

    /// <summary>
    /// Resolved lazily through _findMode. A found component is cached, while a null result is
    /// searched for again on the next access. In CurrentCameraController mode, a controller that is
    /// not a CameraOrbit gives null.
    /// </summary>
    public CameraOrbit CameraOrbit
    {
        get
        {
            if(this._co == null)
            {
                switch(this._findMode)
                {
                    case SetCameraOrbitPresetTransitioned.ECameraOrbitFind.CurrentCameraController:
                        this._co = SingletonCSharp<CameraManager>.Instance != null ? CameraManager.CurrentCameraController as CameraOrbit : null;
                        break;
                    case SetCameraOrbitPresetTransitioned.ECameraOrbitFind.FindObjectOfType:
                        this._co = FindObjectOfType<CameraOrbit>();
                        break;
                    case SetCameraOrbitPresetTransitioned.ECameraOrbitFind.FindObjectByTag:
                        GameObject go = GameObject.FindGameObjectWithTag("CameraOrbit");
                        if(go != null)
                        {
                            this._co = go.GetComponent<CameraOrbit>();
                        }

                        break;
                }
            }

            return this._co;
        }
        set
        {
            this._co = value;
        }
    }

    /// <summary>
    /// Update mode from before binding, restored on release. Until BindCameraOrbit runs, it holds
    /// the enum's default value.
    /// </summary>
    CameraOrbit.UpdateMode _updateModeBak;
    public void BindCameraOrbit()
    {
        CameraOrbit camCtrl = this.CameraOrbit;
        if(camCtrl == null)
        {
            // no way to let it look at stuff
            return;
        }

        CinemachineBrain brain = camCtrl.GetComponent<CinemachineBrain>();
        if (brain == null)
        {
            return;
        }

        this._updateModeBak = camCtrl.UnityUpdateMode;

        camCtrl.SetOrbitPreset(this._presetInitial);
        camCtrl.CancelTransition(true);
        camCtrl.UnityUpdateMode = CameraOrbit.UpdateMode.LateUpdate;

        brain.enabled = true;
        this.SetBinding(brain);
    }
    public void ReleaseCameraOrbit()
    {
        CameraOrbit camCtrl = this.CameraOrbit;

        if (camCtrl == null)
        {
            return;
        }

        CinemachineBrain brain = camCtrl.GetComponent<CinemachineBrain>();
        if (brain == null)
        {
            return;
        }

        // The brain is disabled first so Cinemachine stops driving the transform before the
        // current pose is read.
        brain.enabled = false;

        camCtrl.UnityUpdateMode = this._updateModeBak;

        Vector3 currentPos = camCtrl.transform.position;
        // The target is placed Distance units in front of the camera, so orbiting resumes from the
        // current view. Example: a camera at (0, 2, -10) facing +z with Distance 10 gives a target
        // of (0, 2, 0).
        Vector3 currentTarget = currentPos + camCtrl.Distance * camCtrl.transform.forward;

        camCtrl.SetOrbitPreset(null);
        camCtrl.Target = currentTarget;
        camCtrl.Position = currentPos;

        if(this._cameraReleased != null)
        {
            this._cameraReleased.Invoke();
        }
    }

    /// <param name="bindingObject">The component "handed over" to the PlayableDirector</param>
    private void SetBinding(CinemachineBrain bindingObject)
    {
        // Binds to the CinemachineTrack output at position _bindingIndex, counting only those
        // outputs. Example: with outputs [Animation, Cinemachine, Cinemachine] and _bindingIndex
        // 1, the third output is bound. If there are fewer matching tracks, nothing is bound.
        if( this._director == null || 
            this._director.playableAsset == null ||
            this._director.playableAsset.outputs == null)
        {
            return;
        }

        int indexCurrent = 0;
        foreach (PlayableBinding pb in this._director.playableAsset.outputs)
        {
            if(pb.sourceObject == null)
            {
                continue;
            }
            // An exact type comparison, so subclasses of CinemachineTrack are not counted.
            if(pb.sourceObject.GetType() != typeof(CinemachineTrack))
            {
                continue;
            }

            if(indexCurrent == this._bindingIndex)
            {
                this._director.SetGenericBinding(pb.sourceObject, bindingObject);
                return;
            }

            ++indexCurrent;
        }
    }
}
