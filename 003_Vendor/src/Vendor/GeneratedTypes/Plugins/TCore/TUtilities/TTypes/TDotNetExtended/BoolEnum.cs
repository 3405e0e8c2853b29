 /*
  * Tri-state bool where Unset is -1, so False 0 and True 1 match integer casts.
  */
 using NordaVan.TCore.TUtilities.TTypes.TDotNetExtended; 

 namespace NordaVan.TCore.TUtilities.TTypes.TDotNetExtended { 
	public enum BoolEnum {
		Unset = -1,
		False =  0,
		True  =  1
	}
 } 
