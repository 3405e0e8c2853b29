 /*
  * Three key states, Down, Up and Press, numbered 0, 1 and 2 by order.
  */
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public enum EKeyState {
		KeyStateDown,
		KeyStateUp,
		KeyStatePress
	}
 } 
