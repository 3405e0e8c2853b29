 /*
  * Eight depth camera modes, numbered 0 to 7 in declaration order, with Disabled as 0.
  */
 using NordaVan.TCore.TShader.TImageEffects.TDepth; 

 namespace NordaVan.TCore.TShader.TImageEffects.TDepth { 
	public enum EDepthCameraMode {
		Disabled,
		ReplacementShader,
		ImageEffectShader,
		Raycast,
		StaticCameraNearFar,
		ReplacementShaderInternal,
		PostEffectV2,
		External
	}
 } 
