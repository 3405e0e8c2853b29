 /*
  * Three-way choice with DontSet as 0, then True as 1 and False as 2.
  */
 using NordaVan.TCore.TUtilities.TStatic; 

 namespace NordaVan.TCore.TUtilities.TStatic { 
	public enum ESetActive {
		DontSet = 0,
		True    = 1,
		False   = 2
	}
 } 
