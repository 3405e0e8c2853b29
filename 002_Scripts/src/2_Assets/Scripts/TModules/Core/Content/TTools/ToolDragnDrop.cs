/*
 * Drags a freshly created primitive to the raycast hit under the pointer and drops it on release.
 * SetObject spawns the primitive and drag events move it. On pointer-up the primitive is renamed
 * as placed and released, this tool is deactivated, and ToolCamera tools are reactivated through
 * ToolManager.
 */
using NordaVan.TCore.TCamera;
using NordaVan.TCore.TInput;
using UnityEngine;

namespace NordaVan.TCoreContent.TTools
{
	#region Independent
	public class ToolDragnDrop : Tool
	{
		private GameObject _goDrag;

		public LayerMask _layerMaskRaycast;

		protected override bool InitializeOverride()
		{
			return true;
		}

		protected override void SetActiveOverride(bool value)
		{
			base.SetActiveOverride (value);

			if (value)
			{
				InputProcessor.Instance.RegisterPointerUp(HandlePointerUp);
				InputProcessor.Instance.RegisterPointerDrag (HandlePointerDrag);
			}
			else
			{
				InputProcessor.Instance.UnregisterPointerUp(HandlePointerUp);
				InputProcessor.Instance.UnregisterPointerDrag(HandlePointerDrag);
			}
		}

		/// <param name="type"></param>
		public void SetObject(int type)
		{
			// A primitive still being dragged is destroyed immediately before the replacement is
			// spawned.
			if (_goDrag != null)
				DestroyImmediate (_goDrag);

			_goDrag = null;

			// Type 0 gives a cube, 1 a sphere and 2 a capsule; any other value, including
			// negatives, gives a cylinder.
			switch (type)
			{
				case 0:
					_goDrag = GameObject.CreatePrimitive (PrimitiveType.Cube);
					break;

				case 1:
					_goDrag = GameObject.CreatePrimitive (PrimitiveType.Sphere);
					break;

				case 2:
					_goDrag = GameObject.CreatePrimitive (PrimitiveType.Capsule);
					break;

				default:
					_goDrag = GameObject.CreatePrimitive (PrimitiveType.Cylinder);
					break;
			}

			if (_goDrag == null)
				return;

			_goDrag.name = "ToolDragnDropDummy";
		}

		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void HandlePointerUp(object sender, PointerUpEventArgs args)
		{
			if (_goDrag != null)
				_goDrag.name = "ToolDragnDropDummyPlaced";
			// Dropping the reference leaves the placed object in the scene, and later drags do
			// nothing until SetObject runs again.
			_goDrag = null;

			SetActive (false);

			ToolManager.Instance.SetToolsActive<ToolCamera> (true);
		}

		/// <param name="sender"></param>
		/// <param name="args"></param>
		private void HandlePointerDrag(object sender, PointerDragEventArgs args)
		{
			if (_goDrag == null)
				return;

			_goDrag.transform.position = GetDragWorldPosition (InputHelper.GetPointerPosition(args.Source));
		}

		/// <param name="positionPointer"></param>
		/// <returns></returns>
		private Vector3 GetDragWorldPosition(Vector2 positionPointer)
		{
			RaycastHit hit;

			// Casts a ray from the current camera through the pointer, limited to 20 units and the
			// configured layers. A miss leaves hit empty, so the object snaps to the world origin.
			Physics.Raycast (CameraManager.CurrentCamera.ScreenPointToRay((positionPointer)), out hit, 20.0f, _layerMaskRaycast);

			if (hit.transform != null)
				return hit.point;
			else
				return Vector3.zero;
		}
	}

	#endregion Independent
}
