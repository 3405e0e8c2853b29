 /*
  * Five selection states, numbered 0 to 4 in order from Normal to Disabled.
  */
 using UnityEngine; 
 using NordaVan.TCore.TUtilities.TTypes.TUnityExtended; 

 namespace NordaVan.TCore.TUtilities.TTypes.TUnityExtended { 
	public enum SelectionStatePublic {
		Normal,
		Highlighted,
		Pressed,
		Selected,
		Disabled
	}
 } 
