 /*
  * Pointer sources numbered explicitly: mouse 0, touch 1, key 2 and axis 3.
  */
 using NordaVan.TCore.TInput; 

 namespace NordaVan.TCore.TInput { 
	public enum EPointerSource {
		PointerSourceMouse = 0,
		PointerSourceTouch = 1,
		PointerSourceKey   = 2,
		PointerSourceAxis  = 3
	}
 } 
