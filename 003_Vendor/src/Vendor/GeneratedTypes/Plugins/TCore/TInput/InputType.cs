 /*
  * Four input kinds, numbered 0 to 3 by declaration order.
  */
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public enum InputType {
		Pointer,
		Key,
		Axis,
		Button
	}
 } 
