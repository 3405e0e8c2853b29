 /*
  * Two explicitly numbered values: Pass is 0 and Block is 1.
  */
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public enum EEventPasshrough {
		Pass    = 0,
		Block   = 1
	}
 } 
