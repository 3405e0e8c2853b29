/*
 * Shows a marker at a NavMeshAgentController's destination. When the controller reports a new
 * destination, the object moves there, activates, and runs a coroutine that drives its uniform
 * scale and the material's _Glow from two curves, then hides itself. Camera-controller enable
 * notifications choose which controller is listened to, and the subscription is dropped on
 * destroy.
 */
using NordaVan.TCore.TCamera.TCameraNavMeshAgent;
using NordaVan.TCore.TUtilities.TStatic;
using System.Collections;
using UnityEngine;

namespace NordaVan.TCoreContent.TCamera.TCameraNavMeshAgent
{
	public class NavMeshAgentTarget : MonoBehaviour
	{
		public AnimationCurve _curveGeometryScale;
		public AnimationCurve _curveGlow;
		public float _fGroundHeightOffset = 0.1f;

		NavMeshAgentController _navMeshAgentController;
		Vector3 _v3GeometryScale;
		Material _material;

		NavMeshAgentController NavMeshAgentController
		{
			get { return _navMeshAgentController; }
			set
			{
				// Assigning the same controller does nothing. Otherwise the old handler is removed
				// before the new one is added, so the handler is never registered twice.
				if (value == NavMeshAgentController)
				{
					return;
				}
				if (_navMeshAgentController != null)
				{
					_navMeshAgentController._onDestinationChanged -= HandleDestinationChanged;
				}
				_navMeshAgentController = value;
				if (_navMeshAgentController != null)
				{
					_navMeshAgentController._onDestinationChanged += HandleDestinationChanged;
				}
			}
		}


		Material Material
		{
			get
			{
				if (_material == null)
				{
					// Created on first access and reused afterwards; a Renderer on this object is
					// required.
					_material = MaterialHelper.InstantiateIfNonRuntime(GetComponent<Renderer>().sharedMaterial);
				}
				return _material;
			}
		}


		public float GeometryScale
		{
			get { return _v3GeometryScale.x; }
			set { _v3GeometryScale.x = _v3GeometryScale.y = _v3GeometryScale.z = value; transform.localScale = _v3GeometryScale; }
		}


		float Glow
		{
			set
			{
				if (Material != null)
				{
					Material.SetFloat("_Glow", value);
				}
			}
		}


		void OnDestroy()
		{
			NavMeshAgentController = null;
		}


		public void HandleCameraControllerSetEnabled(NordaVan.TCore.TCamera.CameraController cc, bool value)
		{
			StopAllCoroutines();
			gameObject.SetActive(false);
			// The cast yields null for other controller types, so only a NavMeshAgentController is
			// subscribed. The marker is hidden in every case.
			NavMeshAgentController = value ? cc as NavMeshAgentController : null;
		}


		void HandleDestinationChanged(object sender, Vector3 destination)
		{
			destination.y += _fGroundHeightOffset;
			transform.position = destination;
			// Set to the curve's first value before activation, so the marker appears at its
			// starting scale.
			GeometryScale = _curveGeometryScale.Evaluate(0);
			// Restarts the animation when a new destination arrives during a running one.
			StopAllCoroutines();
			gameObject.SetActive(true);
			StartCoroutine(ShowTarget(_curveGeometryScale, _curveGlow));
		}


		IEnumerator ShowTarget(AnimationCurve curveGeometryScale, AnimationCurve curveGlow)
		{
			float time = 0;
			// Runs until the later of the two curves ends, e.g. scale ending at 0.5 s and glow at
			// 1.2 s gives 1.2 s. Each curve needs at least one key for this indexing.
			float duration = Mathf.Max(curveGeometryScale.keys[curveGeometryScale.length-1].time, curveGlow.keys[curveGlow.length-1].time);

			while (time < duration)
			{
				GeometryScale = curveGeometryScale.Evaluate(time);
				Glow = curveGlow.Evaluate(time);
				time += Time.deltaTime;
				yield return null;
			}
			gameObject.SetActive(false);
		}



	}
}
