 /*
  * Seventeen named positions, numbered 0 to 16 implicitly: four edge groups of four entries each,
  * then Middle. Inserting an entry shifts every later number.
  */
 using UnityEngine; 
 using NordaVan.TCore.TUtilities.TTypes.TUnityExtended; 

 namespace NordaVan.TCore.TUtilities.TTypes.TUnityExtended { 
	public enum ELocationIdentifier {
		Top,
		TopLeft,
		TopMiddle,
		TopRight,
		Bottom,
		BottomLeft,
		BottomMiddle,
		BottomRight,
		Left,
		LeftTop,
		LeftMiddle,
		LeftRight,
		Right,
		RightTop,
		RightMiddle,
		RightBottom,
		Middle
	}
 } 
