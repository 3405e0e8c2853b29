/*
 * Records the camera's projection matrix together with the frame number it was taken on, refreshed
 * in OnEnable and every LateUpdate, so other code can read both from Data and check how fresh the
 * matrix is.
 */
using System.Runtime.CompilerServices;
using UnityEngine;

namespace NordaVan.TCore.PostEffectStackv2
{
  [RequireComponent(typeof(Camera))]
  public class CameraMatrixStore : MonoBehaviour
  {
    private Camera _camera;

    /// <summary>
    /// Frame -1 marks data that has never been stored.
    /// </summary>
    private MatrixData _cameraMatrixData = new MatrixData()
    {
        Matrix = Matrix4x4.identity,
        Frame = -1
    };

    /// <summary>
    /// MatrixData is a struct, so callers get a copy and can't change the stored value.
    /// </summary>
    public MatrixData Data
    {
      get => _cameraMatrixData;
    }

    private Camera Camera
    {
      [MethodImpl(MethodImplOptions.AggressiveInlining)] get
      {
        if (_camera == null)
        {
          _camera = gameObject.GetComponent<Camera>();
        }

        return _camera;
      }
    }

	private void OnEnable()
	{
      Store();
    }

    private void LateUpdate()
    {
      Store();
    }

    public void Store()
    {
      // The Camera getter fills _camera, so the field can be used directly below.
      if (Camera == null)
      {
        return;
      }
      
      _cameraMatrixData.Matrix = _camera.projectionMatrix;
      // Comparing Frame with Time.frameCount tells a reader whether the matrix belongs to the
      // current frame.
      _cameraMatrixData.Frame = Time.frameCount;
    }

    public struct MatrixData
    {
      public Matrix4x4 Matrix
      {
        get;
        set;
      }
      
      public int Frame
      {
        get;
        set;
      }
    };
  }
}
