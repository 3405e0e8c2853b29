 /*
  * Four values with None as 0; this enum is separate from the TInput RegistrationType.
  */
 using NordaVan.TCoreContent.TUtilities.TLocalisation; 

 namespace NordaVan.TCoreContent.TUtilities.TLocalisation { 
	public enum RegistrationType {
		None,
		Awake,
		Start,
		OnEnable
	}
 } 
