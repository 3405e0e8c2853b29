/*
 * Turns this UI object every frame to follow the current camera's forward direction, either fully
 * or through the target kept at the anchor's height. With angle limiting on, a separate anchor
 * transform is the fixed reference, and rotation is skipped while the camera direction lies
 * outside a cone around the anchor's forward.
 */
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	[AddComponentMenu("UI/NordaVan/UIBillboard")]
	public class UIBillboard : MonoBehaviour
	{
		public BillboardFreedom _billboardFreedom;
		public bool _bLimitAngle;
		public float _fLimitAngle = .5f;
		public Transform _transformLimitAngle;
		public enum BillboardFreedom
		{
			RotateAroundX,
			RotateAroundXY
		}

		public Transform AnchorLimitAngle
		{
			get
			{
				if (_bLimitAngle == false)
				{
					return transform;
				}
				if (_transformLimitAngle == null)
				{
					// The anchor is created once as a sibling with this object's world pose at
					// that moment, so later rotations of this object do not move the cone.
					GameObject anchor = new GameObject(name + "_UIBillboardAnchor");
					anchor.transform.SetParent(transform.parent, true);
					_transformLimitAngle = anchor.transform;
					_transformLimitAngle.position = transform.position;
					_transformLimitAngle.rotation = transform.rotation;
					_transformLimitAngle.localScale = transform.localScale;
				}
				return _transformLimitAngle;
			}
		}
		
		private void Update()
		{
			this.Rotate();
		}
		
		public void Rotate()
		{
			if (_billboardFreedom == BillboardFreedom.RotateAroundX)
			{
				this.RotateX();
			}
			else if (_billboardFreedom == BillboardFreedom.RotateAroundXY)
			{
				this.RotateXY();
			}
		}
		

		private bool AngleLimitReached(Vector3 target)
		{
			if (_bLimitAngle == false)
			{
				return false;
			}
			// For unit vectors the dot product is the cosine of the angle between them. With the
			// default 0.5 the threshold is 1 - 0.5 = 0.5, so a target more than 60 degrees off the
			// anchor's forward keeps the last rotation.
			if (Vector3.Dot((target - AnchorLimitAngle.position).normalized, AnchorLimitAngle.forward) < 1f - _fLimitAngle )
			{
				return true;
			}
			return false;
		}

		private void RotateXY()
		{
			if (_bLimitAngle == false)
			{
				transform.rotation = TCore.TCamera.CameraManager.CurrentCameraController.transform.rotation;
				return;
			}

			Vector3 target = AnchorLimitAngle.position + TCore.TCamera.CameraManager.CurrentCameraController.transform.forward;
			if (AngleLimitReached(target))
			{
				return;
			}
			transform.LookAt(target, Vector3.up);
		}
		private void RotateX()
		{
			Vector3 target = AnchorLimitAngle.position + TCore.TCamera.CameraManager.CurrentCameraController.transform.forward;
			// The target is moved to the anchor's height, so LookAt does not tilt when the object
			// sits at that height (always the case when the anchor is the object itself).
			target.y = AnchorLimitAngle.position.y;
			if (AngleLimitReached(target))
			{
				return;
			}
			transform.LookAt(target, Vector3.up);
		}
	}
}
