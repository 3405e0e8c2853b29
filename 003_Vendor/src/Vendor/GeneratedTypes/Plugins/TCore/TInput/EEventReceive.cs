 /*
  * Two explicitly numbered values: Default is 0 and Always is 1.
  */
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public enum EEventReceive {
		Default = 0,
		Always  = 1
	}
 } 
