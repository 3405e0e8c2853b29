/*
 * Holds orbit-camera settings on an object that carries a Collider: a distance and its limits,
 * azimuth and elevation angles with optional limits, and projection options. Position and
 * PositionCenter turn those angles into a world-space camera point behind the object's transform
 * plus _v3PositionOffset. ApplyParameters writes the projection, clipping, rotation, position and
 * perspective offset onto a given Camera. Start disables both the collider and this component. The
 * Collider getter looks up the collider on first read and caches it.
 */
using UnityEngine;
using UnityEngine.UI;

using NordaVan.TCore.TUtilities.TStatic;
using NordaVan.TCore.TCamera.TCameraFly;

namespace NordaVan.TCore.TCamera.TCameraOrbit
{
    [RequireComponent(typeof(Collider))]
    public class CameraOrbitPreset : MonoBehaviour
    {
		public float _fDistance = 10f;
		public float _fRotateX;
		public float _fRotateY;
		public float _fRotateXLeft = -180f;
		public float _fRotateXRight = 180f;
		public bool _bRotateXClamp;
		public bool _bRotateYClamp = true;
		public float _fRotateYMin = -20f;
		public float _fRotateYMax = 80f;
		public float _fDistanceMin = 1.5f;
		public float _fDistanceMax = 5.5f;
		public float _fFOV = 60f;
		public bool _bIsOrtho;
		public bool _bAutoClippingPlanes;
		public Vector3 _v3PositionOffset;
		public bool _setPerspectiveOffset = true;
		public Vector2 _v2PerspectiveOffset;
		public bool _bSetNear;
		public float _fNear = 0.1f;
		public bool _bSetFar;
		public float _fFar = 20f;

		public bool _bPanEnable = true;

		/// <summary>
		/// Null until Collider is first read, then holds the GetComponent result.
		/// </summary>
		private Collider _colliderCache;

		public float RotateAzimut
		{
			get
			{
				// When clamping is off, the raw _fRotateX is returned unchanged.
				return RotateAzimutClamp == true ? MathHelper.ClampAngle(_fRotateX, _fRotateXLeft, _fRotateXRight) : _fRotateX;
			}
		}
		public float RotateElevation
		{
			get
			{
				return RotateElevationClamp == true ? MathHelper.ClampAngle(_fRotateY, _fRotateYMin, _fRotateYMax) : _fRotateY;
			}
		}
		public bool RotateAzimutClamp
		{
			get { return _bRotateXClamp; }
		}
		public float RotateAzimutLeft
		{
			get { return _fRotateXLeft; }
		}
		public float RotateAzimutRight
		{
			get { return _fRotateXRight; }
		}
		public bool RotateElevationClamp
		{
			get { return _bRotateYClamp; }
		}
		public float RotateElevationMin
		{
			get { return _fRotateYMin; }
		}
		public float RotateElevationMax
		{
			get { return _fRotateYMax; }
		}
		public float Distance
		{
			get { return _fDistance; }
		}
		public float DistanceMin
		{
			get { return _fDistanceMin; }
		}
		public float DistanceMax
		{
			get { return _fDistanceMax; }
		}
		public float FOV
		{
			get { return _fFOV; }
		}
		public bool IsOrtho
		{
			get { return _bIsOrtho; }
		}
		public bool AutoClippingPlanes
		{
			get { return _bAutoClippingPlanes; }
		}
		public Vector3 PositionOffset
		{
			get { return _v3PositionOffset; }
		}
		public bool SetPerspectiveOffset
		{
			get { return _setPerspectiveOffset; }
		}
		public Vector2 PerspectiveOffset
		{
			get { return _v2PerspectiveOffset; }
		}
		public bool SetNear
		{
			get { return _bSetNear; }
		}
		public float Near
		{
			get { return _fNear; }
		}
		public bool SetFar
		{
			get { return _bSetFar; }
		}
		public float Far
		{
			get { return _fFar; }
		}
		

		public Collider Collider
        {
			get
            {
				if(null == _colliderCache)
                {
					_colliderCache = GetComponent<Collider>();
				}

				return _colliderCache;
            }
        }

		public Vector3 Position
		{
			get
			{
				// Angles here come through the clamping getters, so an out-of-range stored angle
				// is limited before use.
				var rotation = Quaternion.Euler( RotateElevation, RotateAzimut, 0 );
				// With both angles 0 and _fDistance 10, the offset (0,0,-10) stays unrotated, so
				// the camera sits 10 units along -Z from PositionCenter.
				var position = rotation * new Vector3( 0.0f, 0.0f, -_fDistance ) + PositionCenter;
				return position;
			}
		}

		/// <summary>
		/// Applies this preset's limits to a supplied angle rather than to the stored one.
		/// </summary>
		public float RotateAzimutClamped( float azimut ) => _bRotateXClamp ? MathHelper.ClampAngle( azimut, _fRotateXLeft, _fRotateXRight ) : azimut;
		public float RotateElevationClamped( float elevation ) => _bRotateYClamp ? MathHelper.ClampAngle( elevation, _fRotateYMin, _fRotateYMax ) : elevation;

		public Vector3 PositionCenter
		{
			get
			{
				var position = transform.position;
				position += _v3PositionOffset;
				return position;
			}
		}

		public void OnDrawGizmosSelected()
		{
			Gizmos.color = Color.cyan;
			// All three spheres are centred on transform.position, so _v3PositionOffset does not
			// move them.
			Gizmos.DrawWireSphere( transform.position, _fDistanceMin );

			Gizmos.color = Color.green;
			Gizmos.DrawWireSphere( transform.position, _fDistance );

			Gizmos.color = Color.gray;
			Gizmos.DrawWireSphere( transform.position, _fDistanceMax );
		}

		//--------------------------------------------------------------------------
		// CameraOrbit setter
		public void ApplyParameters(Camera camera)
		{
			// A null camera is ignored and nothing is changed.
			if(null == camera)
            {
				return;
            }
			// Clears any custom projection matrix left on the camera, so the FOV and off-center
			// steps below start from Unity's default projection.
			camera.ResetProjectionMatrix();

			var rotation = Quaternion.Euler( RotateElevation, _fRotateX, 0 );
			var position = PositionCenter + (rotation * new Vector3( 0.0f, 0.0f, -_fDistance ));

			// FOV
			CameraHelper.SetFieldOfViewToProjectionMatrix( camera, _fFOV );
			camera.orthographic = _bIsOrtho;
			if ( _bIsOrtho )
			{
				// Half-height of the view at the preset distance: FOV 60 and distance 10 give
				// tan(30°)·10 ≈ 5.77, matching the perspective view's height at that distance.
				camera.orthographicSize = Mathf.Tan( Mathf.Deg2Rad * _fFOV * 0.5f ) * _fDistance;
			}
			// Near
			if ( _bAutoClippingPlanes )
			{
				// The near plane becomes the minimum orbit distance.
				camera.nearClipPlane = _fDistanceMin;
			}
			camera.transform.rotation = rotation;
			camera.transform.position = position;
			// Perspective Off Center
			if ( _v2PerspectiveOffset != Vector2.zero )
			{
				// Only a nonzero offset is applied, and only after the FOV projection has been
				// written.
				CameraHelper.PerspectiveOffCenter( camera, _v2PerspectiveOffset );
			}
		}
		void Start()
        {
			// Goes through the Collider getter, so the cache is filled here.
			Collider.enabled = false;
			enabled = false;
		}
	}
}
