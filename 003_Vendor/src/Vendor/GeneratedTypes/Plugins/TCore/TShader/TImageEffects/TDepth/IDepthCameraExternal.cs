/*
 * Contract for a pluggable depth source: setup, freeing resources, handling resolution changes,
 * and a depth lookup at a screen position that returns success and writes the depth to an out
 * float.
 */
using System;
 using UnityEngine; 
 using NordaVan.TCore.TShader.TImageEffects.TDepth; 
 using NordaVan.TCore.TUtilities.TTypes.TUnityExtended; 

 namespace NordaVan.TCore.TShader.TImageEffects.TDepth { 
	public interface IDepthCameraExternal {
		Texture DebugTexture { get; }
		void Setup();
		void FreeResources();
		void HandleResolutionChanged(ResolutionExtended resolution);
		Boolean GetDepth(Camera camera, Vector2 screenPos, out Single depth);
	}
 } 
