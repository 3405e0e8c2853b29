/*
 * Moves this object every frame to the target position plus Offset. With the relative option,
 * OnEnable captures the current gap to the target so that gap is kept.
 */
using UnityEngine;

namespace NordaVan.TCoreUI.TUI
{
	[AddComponentMenu("UI/NordaVan/Canvas3D/UILink3DToTransform")]
	public class UILink3DToTransform : MonoBehaviour
	{
		public Vector3 Offset { get; set; }

		[SerializeField]
		private Transform _transformTarget;

		[SerializeField]
		private bool _useRelativeOffset;
		
		public Transform TransformTarget
		{
			get => _transformTarget;
			set => _transformTarget = value;
		}

		private Vector3 PositionTarget
		{
			get
			{
				if (_transformTarget != null)
				{
					return _transformTarget.position;
				}
				// With no target the object sits at the offset from the world origin.
				return Vector3.zero;
			}
		}
		
		public void Initialize()
		{
			Offset = _useRelativeOffset == true ? transform.position - this.PositionTarget : Vector3.zero;
		}

		private void OnEnable()
		{
			this.Initialize();
		}

		private void Update()
		{
			transform.position = PositionTarget + Offset;
		}
	}
}
