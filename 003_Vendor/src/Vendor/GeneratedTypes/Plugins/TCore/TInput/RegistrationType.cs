 /*
  * Registered is 0 and Unregistered is 1; TLocalisation has its own, separate RegistrationType
  * enum.
  */
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public enum RegistrationType {
		Registered,
		Unregistered		
	}
 } 
