/*
 * Serializable snapshot of a camera's settings plus a name, two positions and a perspective
 * offset; CameraController.GetCameraState fills it and SetCameraState applies it.
 */
using UnityEngine;


using NordaVan.TCore.TUtilities.TInterpolation;
using NordaVan.TCore.TUtilities.TTypes;


namespace NordaVan.TCore.TCamera
{
	/// <summary>
	/// Unity serializes fields, not auto-properties, so only the four public fields are saved with
	/// an asset or scene.
	/// </summary>
	[System.Serializable]
	public class CameraState
	{
		public string	_sCameraName;
        public Vector3	_v3PositionTarget;
        public Vector3	_v3PositionCamera;
		public Vector2	_v2PerspectiveOffset;

        public Color backgroundColor { get; set; }
        public CameraClearFlags clearFlags { get; set; }
        public int cullingMask { get; set; }
        public float depth { get; set; }
        public float farClipPlane { get; set; }

        public float fieldOfView { get; set; }

        public bool hdr { get; set; }
        public float nearClipPlane { get; set; }
        public bool orthographic { get; set; }
        public Rect rect { get; set; }
        public RenderingPath renderingPath { get; set; }
        public bool useOcclusionCulling { get; set; }

		public CameraState(){}

		/// <summary>
		/// Copies every field; cs must not be null. Vector, Color and Rect are structs, so the copy
		/// shares no data.
		/// </summary>
		public CameraState(CameraState cs)
		{
			this._sCameraName				= cs._sCameraName;
			this._v3PositionTarget			= cs._v3PositionTarget;
			this._v3PositionCamera			= cs._v3PositionCamera;
			this._v2PerspectiveOffset		= cs._v2PerspectiveOffset;
	
			this.backgroundColor			= cs.backgroundColor;
			this.clearFlags					= cs.clearFlags;
			this.cullingMask				= cs.cullingMask;
			this.depth						= cs.depth;
			this.farClipPlane				= cs.farClipPlane;
			this.fieldOfView				= cs.fieldOfView;
			this.hdr						= cs.hdr;
			this.nearClipPlane				= cs.nearClipPlane;
			this.orthographic				= cs.orthographic;
			this.rect						= cs.rect;
			this.renderingPath				= cs.renderingPath;
			this.useOcclusionCulling		= cs.useOcclusionCulling;
		}
	}
}
