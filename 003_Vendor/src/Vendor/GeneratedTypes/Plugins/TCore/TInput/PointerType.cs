 /*
  * Four pointer phases, Up, Down, Hold and Drag, numbered 0 to 3 in order.
  */
 using UnityEngine; 
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public enum PointerType {
		Up,
		Down,
		Hold,
		Drag
	}
 } 
