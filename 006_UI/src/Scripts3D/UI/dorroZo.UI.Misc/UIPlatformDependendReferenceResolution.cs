/*
 * Changes the sibling CanvasScaler's reference resolution once in Start, according to the running
 * platform, and then removes itself. An entry that matches the platform supplies either an
 * absolute resolution or per-axis factors applied to the scaler's original reference resolution.
 */
using System;
using NordaVan.TCore.TUtilities.TStatic;
using UnityEngine;
using UnityEngine.UI;

namespace NordaVan.TCoreUI.TUI
{
	[RequireComponent(typeof(CanvasScaler))]
	public class UIPlatformDependantReferenceResolution : MonoBehaviour
	{
		[Serializable]
		public class PlatformReferenceResolution
		{
			#region Fields
			[SerializeField]
			private RuntimePlatform _platform;
			[SerializeField]
			private Vector2 _v2Resolution;
			[SerializeField]
			private bool _bIsRelative;
			#endregion


			#region Getter Setter
			public RuntimePlatform Platform => _platform;
			public Vector2 Resolution => _v2Resolution;
			public bool IsRelative => _bIsRelative;
			#endregion

			public bool GetResolution(RuntimePlatform platform, Vector2 resolutionIn, ref Vector2 resolutionOut)
			{
				if (Platform != platform)
					return false;
				// Example: relative factors (0.5, 0.5) turn a 1920x1080 reference into 960x540,
				// while a non-relative entry writes its stored resolution as is.
				resolutionOut.x = _bIsRelative == true ? resolutionIn.x * Resolution.x : Resolution.x;
				resolutionOut.y = _bIsRelative == true ? resolutionIn.y * Resolution.y : Resolution.y;
				return true;
			}
		}

		[SerializeField]
		private PlatformReferenceResolution[] _platformResolutions;

		private void Start()
		{
			this.AdjustScale();
			ComponentHelper.ComponentDestroyDeleteEmptyGameObject(this, true);
		}

		private void AdjustScale()
		{
			CanvasScaler canvasScaler = GetComponent<CanvasScaler>();
			if (canvasScaler == null)
				return;
			Vector2 v2ResolutionIn = canvasScaler.referenceResolution;
			Vector2 v2ResolutionOut = Vector2.one;
			RuntimePlatform runtimePlatform = ApplicationHelper.GetRuntimePlatform();
			foreach (PlatformReferenceResolution platformResolution in _platformResolutions)
			{
				// Every matching entry is applied, and relative ones scale the unchanged original
				// input, so the last match in the array decides the result.
				if (platformResolution.GetResolution(runtimePlatform, v2ResolutionIn, ref v2ResolutionOut))
				{
					canvasScaler.referenceResolution = v2ResolutionOut;
				}
			}
		}
	}
}
